// The session's guest play: the player presses guest play on B_Registration and enters the lobby as a new guest.
using System;
using UnityEngine;

public static partial class Program {
	static bool GuestPlay() {
		Console.WriteLine("The player presses guest play.");
		// This creates a new guest only when the stored login mode is not guest; a guest already
		// saved logs in again with its stored email and password.
		GameObject.Find("B_Registration").GetComponent<B_Registration>().PushToScreenC();
		if (!Reach("C_Lobby")) {
			return false;
		}
		Console.WriteLine("Guest " + DBuser.user.UserName + " has " + DBuser.GetCreditsAll().ToString("N0") + " chips.");
		return true;
	}
}
