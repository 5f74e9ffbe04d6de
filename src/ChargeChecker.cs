/*
 * Tracks a count that refills over time and saves it as JSON in ObscuredPrefs under the given
 * name. Reading Value or LeftChargeSecond first adds the refills earned since the last check, so
 * callers see a current figure, and that update also saves. In normal mode one unit is added per
 * _chargeSecond while below _maxCount. In fullCharge mode nothing refills until the count reaches
 * zero; one period later it jumps straight to max. Without a call to Load the count starts at
 * zero.
 */
using UnityEngine;
using JsonFx.Json;

using CodeStage.AntiCheat.ObscuredTypes;

public class ChargeChecker
{
	public class SaveData
	{
		public int ChargeValue;
		public int LeftChargeSecond;
		public string ChargeCheckTime;
	}

	private ObscuredInt _maxCount = 5;
	private ObscuredInt _chargeSecond = 30;
	private ObscuredInt _chargeValue;
	private ObscuredInt _leftChargeSecond = 0;
	/// <summary>
	/// Start of the current refill period. Elapsed time is measured from here in UTC.
	/// </summary>
	private System.DateTime _chargeCheckTime = System.DateTime.UtcNow;
	private bool _fullCharge;

	private string _name = string.Empty;

	public ChargeChecker(string chargeName, int maxCount, int chargeSecond, bool fullCharge = false) {
		_name = chargeName;
		_maxCount = maxCount;
		_chargeSecond = chargeSecond;
		_fullCharge = fullCharge;
	}

	public int Value
	{
		get{
			// 現在の残り秒数、現在の値数を計算する
			UpdateValueCountAndLeftSeconds();

			return _chargeValue;
		}
	}

	public int LeftChargeSecond
	{
		get{

			//　現在の残り秒数、現在の値数を計算する
			UpdateValueCountAndLeftSeconds();

			return _leftChargeSecond;
		}
	}

	public int MaxCount
	{
		get{
			return _maxCount;
		}
	}

	public void Load() {
		// No saved entry means a first run, so the count starts full with no countdown and that
		// state is written at once.
		string data = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString (_name, string.Empty);
		if (string.IsNullOrEmpty (data)) {
			_chargeValue = _maxCount;
			_leftChargeSecond = 0;
			_chargeCheckTime = System.DateTime.UtcNow;
			Save ();
		} else {
			Load (data);
		}
	}

	public void Load(string data) {

		SaveData save = JsonFx.Json.JsonReader.Deserialize<SaveData>(data);
		SetSaveData(save);

	}
	public void Save() {
		ObscuredPrefs.SetString(_name, GetSaveDataString());
	}

	public void SetSaveData(SaveData saveData) {
		if(null != saveData ) {
			_chargeValue = saveData.ChargeValue;
			_leftChargeSecond = saveData.LeftChargeSecond;
			// The time is stored and parsed with the invariant culture, so the text reads the same
			// on any device locale. That format keeps whole seconds only.
			_chargeCheckTime  = System.Convert.ToDateTime(saveData.ChargeCheckTime, System.Globalization.CultureInfo.InvariantCulture);
			UpdateValueCountAndLeftSeconds();
		}
	}
	public SaveData GetSaveData() {
		return new SaveData(){ChargeValue=_chargeValue, LeftChargeSecond = _leftChargeSecond, ChargeCheckTime = _chargeCheckTime.ToString(System.Globalization.CultureInfo.InvariantCulture)};
	}

	public string GetSaveDataString() {
		return JsonFx.Json.JsonWriter.Serialize (GetSaveData ());
	}

	public void SpandValue() {
		// Reading Value adds any refill earned so far before the decrement.
		if (Value == 0) {
			return;
		}
			
		_chargeValue--;

		if (!_fullCharge) {
			// Normal mode starts the refill clock only when the count leaves the full state; if it
			// was already below max, the running period continues. Full mode starts the clock when
			// the count hits zero.
			if (_chargeValue == _maxCount - 1) {
				_chargeCheckTime = System.DateTime.UtcNow;		
			}
		} else {
			if (_chargeValue == 0) {
				_chargeCheckTime = System.DateTime.UtcNow;		
			}
		}

		Save ();

	}

	public void AddValue(int value) {
		_chargeValue += value;
		// Clamps at max but leaves the refill clock unchanged.
		if (_maxCount < _chargeValue) {
			_chargeValue = _maxCount;
		}
		Save ();
	}

	public void FullCharge() {
		_chargeValue = _maxCount;
		Save ();
	}

	/// <summary>
	/// 値数と残り秒数を更新する
	/// </summary>
	private void UpdateValueCountAndLeftSeconds()
	{
		_leftChargeSecond = 0;

		if (!_fullCharge) {
			if (_maxCount != _chargeValue) {
				// 値が満タンでないと値の加算を行う
				System.TimeSpan span = System.DateTime.UtcNow - _chargeCheckTime;
				int spanSecond = (int)span.TotalSeconds;
				// The check time lies in the future, so the countdown shows a full period.
				if (0 > spanSecond) {
					// マイナスの場合
					_leftChargeSecond = _chargeSecond;
				} else {
					if (_chargeSecond <= spanSecond) {
						// 値を加算
						int addValue = (spanSecond / _chargeSecond);
						// Example with max 5, period 30, value 2 and 75 s elapsed: addValue is 2
						// and the value becomes 4. The remainder of 15 s moves the clock back 15 s
						// from now, and the countdown is 30 - 15 = 15 s.
						for (int ii = 0; ii < addValue; ii++) {
							_chargeValue++;
							_chargeCheckTime = System.DateTime.UtcNow;

							if (_maxCount <= _chargeValue) {
								_chargeValue = _maxCount;
								break;
							}
						}

						if (_maxCount != _chargeValue) {
							_leftChargeSecond = (spanSecond % _chargeSecond);
							if (0 < _leftChargeSecond) {
								_chargeCheckTime = new System.DateTime (_chargeCheckTime.Ticks - _leftChargeSecond * System.TimeSpan.TicksPerSecond);
							}
							_leftChargeSecond = _chargeSecond - _leftChargeSecond;
						}
					} else {
						// 差分は秒数
						_leftChargeSecond = (_chargeSecond - spanSecond);
					}

					if (0 == _leftChargeSecond && _maxCount != _chargeValue) {
						_leftChargeSecond = _chargeSecond;
					}
				}
			}
		}
		// 一気にチャージ
		else {
			if (0 == _chargeValue) {
				System.TimeSpan span = System.DateTime.UtcNow - _chargeCheckTime;
				int spanSecond = (int)span.TotalSeconds;
				if (0 > spanSecond) {
					// マイナスの場合
					_leftChargeSecond = _chargeSecond;
				} else {
					if (_chargeSecond <= spanSecond) {
						// チャージ完了
						_chargeValue = _maxCount;
					} else {
						// 差分は秒数
						_leftChargeSecond = (_chargeSecond - spanSecond);
					}

					if (0 == _leftChargeSecond && _maxCount != _chargeValue) {
						_leftChargeSecond = _chargeSecond;
					}
				}
			}
		}

		Save ();
	}
}
