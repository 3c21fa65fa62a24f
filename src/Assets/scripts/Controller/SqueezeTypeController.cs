/*
 * Copies an inspector-chosen squeeze type into a static setting, unless it is NONE.
 */
using UnityEngine;

// スクイーズのタイプを指定する
public class SqueezeTypeController : MonoBehaviour {
	public static SqueezeType settingType;
	public SqueezeType _inputType;

	void Awake() {
		if (_inputType != SqueezeType.NONE) {
			settingType = _inputType;
		}
	}
}
