// Stand-in for the FoW fog-of-war package (FogOfWar, HideInFog): nothing is drawn; fogColor is
// plain data and HideInFog only carries its enabled flag.
using UnityEngine;

namespace FoW
{
    public class FogOfWar : MonoBehaviour
    {
        public Color fogColor = Color.black;
    }

    public class HideInFog : MonoBehaviour
    {
    }
}
