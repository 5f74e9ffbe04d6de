/*
 * Fixed prices for each boost, rising from 25 for Hand to 125 for Firework.
 */
using UnityEngine;

public class BoostPrice : MonoBehaviour
{
    public const int Hand = 25;
    public const int Lollibomb = 50;
    public const int Dynamite = 100;
    public const int Firework = 125;
}
