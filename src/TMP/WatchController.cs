/*
 * Fills a table info panel. On start it finds three child Text labels and writes the minimum and
 * maximum values derived from TableControl.tens. Every frame after that it shows either the local
 * time or the Photon room name, and ChecngeDisp switches between the two.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WatchController : MonoBehaviour
{
	Text roomNumberOrWatch;
	Text minText;
	Text maxText;

	bool isDispChanged = false;

	void Start () {
		roomNumberOrWatch = transform.FindChild ("RoomNumberOrWatch").transform.FindChild ("Text").GetComponent<Text>();
		minText = transform.FindChild ("MinInput").transform.FindChild ("Text").GetComponent<Text>();
		maxText = transform.FindChild ("MaxInput").transform.FindChild ("Text").GetComponent<Text>();

		DispMin ();
		DispMax ();
	}
	
	void Update () {
		if (isDispChanged) {
			DispRoomNumber();
		} else {
			DispNowDateTime();
		}
	}

	void DispRoomNumber() {
		roomNumberOrWatch.text = PhotonNetwork.room.name;
	}

	void DispNowDateTime() {
		DateTime dt = DateTime.Now;
		// Hours and minutes are padded to two digits, so 9:05 shows as 09:05.
		roomNumberOrWatch.text = dt.Hour.ToString().PadLeft(2, '0') + ":"+ dt.Minute.ToString().PadLeft(2, '0');
	}

	void ChecngeDisp() {
		if (MenuUI.isSound) SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		isDispChanged = !isDispChanged;
	}

	void DispMin() {
		// With tens = 50 the minimum is 5,000. The N0 format adds group separators for the current
		// culture and no decimals.
		long minValue = TableControl.tens * 100;
		minText.text = minValue.ToString ("N0");
	}

	void DispMax() {
		long maxValue = TableControl.tens * TableControl.TENS_FACTOR;
		maxText.text = maxValue.ToString ("N0");
	}
}
