/*
 * Loads block sprites from the Resources folder under "Blocks/" the first time each is asked for,
 * then keeps them in one static name-to-sprite cache shared by all callers, so each name is loaded
 * at most once per run. GetRandom picks one of twenty names from the Chocolate, Gummy&Chewy, Hard,
 * Lollipop and IceCream families and returns it through Get, so it fills the same cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockAndBallSpritePool
{
	public const string Chocolate_1 = "Chocolate_1";
	public const string Chocolate_2 = "Chocolate_2";
	public const string Chocolate_3 = "Chocolate_3";
	public const string Chocolate_4 = "Chocolate_4";

	public const string Donut_1 = "Donut_1";
	public const string Donut_2 = "Donut_2";
	public const string Donut_3 = "Donut_3";
	public const string Donut_4 = "Donut_4";

	public const string Gummy_Chewy_1 = "Gummy&Chewy_1";
	public const string Gummy_Chewy_2 = "Gummy&Chewy_2";
	public const string Gummy_Chewy_3 = "Gummy&Chewy_3";
	public const string Gummy_Chewy_4 = "Gummy&Chewy_4";

	public const string Hard_1 = "Hard_1";
	public const string Hard_2 = "Hard_2";
	public const string Hard_3 = "Hard_3";
	public const string Hard_4 = "Hard_4";

	public const string Lollipop_1 = "Lollipop_1";
	public const string Lollipop_2 = "Lollipop_2";
	public const string Lollipop_3 = "Lollipop_3";
	public const string Lollipop_4 = "Lollipop_4";

	public const string IceCream_1 = "IceCream_1";
	public const string IceCream_2 = "IceCream_2";
	public const string IceCream_3 = "IceCream_3";
	public const string IceCream_4 = "IceCream_4";

	/// <summary>
	/// Static, so the cache lasts for the whole run, and entries are never removed.
	/// </summary>
	private static Dictionary<string,Sprite> _spriteList = new Dictionary<string, Sprite>();

	public static Sprite Get ( string spriteName ) {
	
		Sprite sprite = null;
		// A name whose Resources.Load returns null is still added, so the null is cached and later
		// calls return it without loading again. A null name makes TryGetValue throw.
		if (false == _spriteList.TryGetValue (spriteName, out sprite)) {
			sprite = Resources.Load<Sprite> ( "Blocks/" + spriteName );
			_spriteList.Add(spriteName, sprite);
		}
		return sprite;
	}

	public static Sprite GetRandom() {
		// The integer overload excludes the upper bound, so cases 0 to 19 are equally likely, four
		// per family.
		switch (Random.Range(0, 20))
		{
		case 0:
			return Get(Chocolate_1);
		case 1:
			return Get(Chocolate_2);
		case 2:
			return Get(Chocolate_3);
		case 3:
			return Get(Chocolate_4);
		case 4:
			return Get(Gummy_Chewy_1);
		case 5:
			return Get(Gummy_Chewy_2);
		case 6:
			return Get(Gummy_Chewy_3);
		case 7:
			return Get(Gummy_Chewy_4);
		case 8:
			return Get(Hard_1);
		case 9:
			return Get(Hard_2);
		case 10:
			return Get(Hard_3);
		case 11:
			return Get(Hard_4);
		case 12:
			return Get(Lollipop_1);
		case 13:
			return Get(Lollipop_2);
		case 14:
			return Get(Lollipop_3);
		case 15:
			return Get(Lollipop_4);
		case 16:
			return Get(IceCream_1);
		case 17:
			return Get(IceCream_2);
		case 18:
			return Get(IceCream_3);
		case 19:
			return Get(IceCream_4);
		default:
			return Get(Chocolate_1);
		}
	}
}
