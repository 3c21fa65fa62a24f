/*
 * Formats a DateTime for logs; "/" follows the culture's date separator.
 */
using System;

public static class DateTimeExtensions {
	// ログに記録する日時の表記
	public static string ToPattern(this DateTime dateTime) {
		return dateTime.ToString("yyyy/MM/dd HH:mm");
	}
}
