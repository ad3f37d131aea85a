/*
 * Game-wide tuning values and rich-text format strings, all read as static members of Const
 * without creating an instance.
 */
using UnityEngine;

public class Const {
	public static Vector3 FAR_AWAY = new Vector3(99999f, 99999f, 0f);

	public const string NONE_EFFECT = "NONE";

	public const float LAB_PART_RETURN_SPEED = 500f;
	public const float LAB_ROTATE_SPEED = 180f;

	public const float FLOAT_DIFF_TUNE = 0.001f;

	public const float BATTLE_DEFENCE_CALC_FACTOR = 60f;

	public const int MAX_LEVEL = 60;

	public const float DEFAULT_CRIT_ATTACK_ADD_PERCENT = 100f;

	public const int BILL_TO_MONEY_EXCHANGE_RATE = 100;

	public const float SELL_CUT_RATE = 0.50f;

	public const int FRAGMENTS_COUNT = 6;

	public const int FRAGMENT_GEN_PROB = 25;
	public const int FRAGMENT_SHOWONLY_GEN_PROB = 25;

	public const float PUBLIC_CD = 0.2f;

	/// <summary>
	/// Each format string is passed to string.Format with the value as {0} and wraps it in a Unity
	/// rich-text color tag for label text.
	/// </summary>
	public const string CHAR_ADD_FORMAT_STR = "<color=#00ff00ff>(+{0})</color>";
	public const string CHAR_ADDPERCENT_FORMAT_STR = "<color=#00ff00ff>(+{0}%)</color>";
	public const string CHAR_SUB_FORMAT_STR = "<color=#00ff00ff>(-{0})</color>";
}
