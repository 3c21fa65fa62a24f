/*
 * Wraps the NCMB data store for the signed-in player: guest or named sign-up, login by mail
 * address, and reading and updating the player's record in the "user" class. State lives in static
 * fields. user holds the NCMBUser session, and userData holds the matching "user" record, which
 * most update methods edit locally and then save. targetUserData and targetUserDataAll hold other
 * players' records fetched for follows and lookups. Each async operation reports through a
 * DBuserCallBack (result, networkError) and sets errorMessage, and usually ncmbError, on failure.
 * Login or sign-up must have filled userData before the update and getter methods are used.
 */
using System;
using System.Collections;				// Contains enumerable collections like IList.
using System.Collections.Generic;		// Generic list language.
using NCMB; 							// Access to NCMB namespace.
using UnityEngine;

public class DBuser {
	// error message
	public static NCMBException ncmbError = null;
	/// <summary>
	/// Session user. Login replaces it with NCMBUser.CurrentUser, and CreateGuest/CreateUser
	/// replace it with a fresh unsaved NCMBUser.
	/// </summary>
	public static NCMBUser user = new NCMBUser();
	/// <summary>
	/// The player's row in the "user" class, a separate record from the NCMBUser. It is located by
	/// userName after login or sign-up, and the credit, exp, level, follow and activity fields are
	/// read from and saved to it.
	/// </summary>
	public static NCMBObject userData = new NCMBObject("user");
	/// <summary>
	/// Another player's record, set by GetTargetUserData. AddFollow needs it to hold a fetched
	/// record, because it reads and saves its "followed" list.
	/// </summary>
	public static NCMBObject targetUserData = new NCMBObject("user");
	/// <summary>
	/// Result list shared by GetTargetUserDataAll and AddUserIdForPushNotification; whichever
	/// succeeds last with a non-empty result owns its contents.
	/// </summary>
	public static List<NCMBObject> targetUserDataAll = new List<NCMBObject>();
	/// <summary>
	/// Password kept after a successful login or sign-up. CreateUser also sets it before the
	/// sign-up request is sent.
	/// </summary>
	public static string userPassword = string.Empty;
	/// <summary>
	/// Human-readable failure text, either the server's message or a localized or fixed string, for
	/// the caller to show after a false result.
	/// </summary>
	public static string errorMessage = string.Empty;
	private const int INITIAL_CREDIT_AMOUNT = 100000;
	private const string INITIAL_GREETING_MESSAGE = "こんにちは";

	/// <summary>
	/// Amount handed from ExchangeChipsToGolds/ExchangeGoldsToChips to their _callback halves
	/// through this static field rather than a parameter.
	/// </summary>
	private static long chipsToExchange = 0;
	private static bool isFreeCredits = false;
	/// <summary>
	/// Mirrors of the credit fields, refreshed from userData at the start of each chip operation.
	/// </summary>
	private static long freeCredits = 0;
	private static long paidCredits = 0;
	/// <summary>
	/// Scratch lists that AddFollow rebuilds on each call before writing them back to the records.
	/// </summary>
	private static IList following;
	private static IList followed;

	/// <summary>
	/// Id of the last accepted id-tagged AddChips call, used to drop repeats of the same request.
	/// </summary>
	private static string addChipId;
	/// <summary>
	/// Re-entrancy guard for AddChips. It is set before the save starts and cleared inside the save
	/// callback, so a second call while a save is in flight gets (false, false) at once.
	/// </summary>
	private static bool isAddChipUsing = false;

	/// <summary>
	/// True while RefreshUserInfo or SaveEnterLobby is waiting on the server.
	/// </summary>
	public static bool isNowLoading = false;

	/// <summary>
	/// Completion signature for every async method here. networkError is true only when the NCMB
	/// error code is "1"; any other failure gives (false, false).
	/// </summary>
	public delegate void DBuserCallBack(bool result, bool networkError);

	// loginType: CreateGuest 0, CreateUser 1, Facebook 2
	public enum LOGIN_TYPE { GUEST, USER, FACEBOOK }

	/// <summary>
	/// Logs in by mail address in three chained requests: find the NCMBUser whose mailAddress
	/// matches, log in with its UserName and _password, then load the "user" row with that userName
	/// into userData. On full success _callback is not called here; it is passed to
	/// SystemControl.LoadAvatarFromServer along with the user's objectId.
	/// </summary>
	public static void Login (DBuserCallBack _callback, string _email, string _password) {
		bool retval = false;
		bool networkError = false;

		// Clear the previous error so a caller reading errorMessage afterwards sees only this
		// attempt's failure.
		errorMessage = string.Empty;
		ncmbError = null;
		string userName = string.Empty;

		//Queryオブジェクト作成
	    NCMBQuery<NCMBUser> query = NCMBUser.GetQuery();

			//ユーザ名を指定して検索
			query.WhereEqualTo("mailAddress", _email);

			//データストアにアクセス
			query.FindAsync((List<NCMBUser> userList ,NCMBException e) => {
				if (e != null) {
					//検索失敗時の処理
					Debug.Log("失敗 : " + e.Message);
					if (_callback != null) {
						// A failed mail lookup reports only the network flag; errorMessage and
						// ncmbError are left empty.
						_callback(false, e.ErrorCode == "1");
					}
				} else {
					//検索成功時の処理
					foreach (NCMBUser userTemp in userList) {
						//一致したユーザーのnameフィールドを表示
						userName = userTemp.UserName;
					}

					// userName stays empty when no account has the mail address. That case ends
					// with (false, false) and no errorMessage. If several accounts match, the last
					// one in the list is used.
					if (userName == string.Empty) {
						if (_callback != null) {
							_callback(false, false);
						}
						return;
					}

					// The lambda parameter is named e_login so it does not clash with the outer e.
					NCMBUser.LogInAsync( userName, _password, (NCMBException e_login) => {
						// login error
						if (e_login != null) {
							Debug.Log(e_login.Message);
						}

			    		if (e_login == null) {
							// Take the session from CurrentUser so later saves act on the
							// logged-in object rather than the local one.
							user = NCMBUser.CurrentUser;

							//Queryオブジェクト作成
						    NCMBQuery<NCMBObject> query_user =new NCMBQuery<NCMBObject> ("user");

							//ユーザ名を指定して検索
							query_user.WhereEqualTo ("userName", user.UserName);

							//データストアにアクセス
							query_user.FindAsync ((List<NCMBObject> objList ,NCMBException ee) => {
								if (ee == null) {
									// Only the first matching "user" row is used. Finding none
									// counts as failure even though the login itself succeeded.
									if (0 < objList.Count) {
										userData = objList [0];
										// The ACL is set on the local user object only; nothing
										// here saves it.
										user.ACL = new NCMBACL ("*");
										userPassword = _password;
										networkError = false;
							    		retval = true;
										
										// Avatar
										SystemControl.LoadAvatarFromServer(_callback, user.ObjectId);
			    					} else {
							    		errorMessage = "ユーザーレコード取得エラー";
										networkError = false;
										retval = false;
										if (_callback != null) {
											_callback(retval, networkError);
										}
			    					}
			    				} else {
									// failed
									errorMessage = ee.ErrorMessage;
									ncmbError = ee;
									if (ee.ErrorCode == "1") {
										networkError = true;
										retval = false;
									} else {
										networkError = false;
										retval = false;
									}
									if (_callback != null) {
										_callback(retval, networkError);
									}
								}
							});
						} else {
							// failed
							errorMessage = e_login.ErrorMessage;
							ncmbError = e_login;
							Debug.Log("NCMBUser.LogInAsync errorMessage " + errorMessage);
							if (e_login.ErrorCode == "1") {
								networkError = true;
								retval = false;
							} else {
								networkError = false;
								retval = false;
							}
							if (_callback != null) {
								_callback(retval, networkError);
							}
						}
					});
				}
			});
	}

	/// <summary>
	/// Intended as the DBuserCallBack for Login. On a network error or a failed login it falls back
	/// to the locally stored avatar. On success it writes SystemControl.myAvatar to the local
	/// avatar file so the next start has a copy.
	/// </summary>
	public static void Login_callback(bool _statusOK, bool _networkError) {
		if (_networkError) {
			// エラーログだして継続
			// error only memo continue
			SystemControl.LoadAvatar();
		} else {
			if (_statusOK) {
				// avatar save as for rest use
				SystemControl.SaveAsMyAvatarImageFile(SystemControl.myAvatar);
			} else {
				SystemControl.LoadAvatar();
			}
		}
	}

	// New Guest User
	public static void CreateGuest(DBuserCallBack _callback) {
		// Create New User
		user = new NCMBUser();
		// Random.Range with int bounds excludes the upper bound, so each part is an 8-digit number
		// from 11111111 to 99999998. For example, 12345678 and 87654321 give the name
		// "USER1234567887654321".
		int rand1 = UnityEngine.Random.Range(11111111, 99999999);
		int rand2 = UnityEngine.Random.Range(11111111, 99999999);
		// 32-character random password. It is used for the sign-up and, on success, kept in
		// userPassword by SignUp.
		string password = StringUtils.GeneratePassword(32);

		user.UserName = "USER" + rand1.ToString() + rand2.ToString();
		user.Password = password;
		// Guests get a generated address built from their generated name, so the account still has
		// a mail field.
		user.Email = user.UserName + "@temp99999999.com";
		// key added
		user.Add("gold", 0);
		// New accounts start with INITIAL_CREDIT_AMOUNT free credits and no paid credits or gold,
		// at level 1 with 0 exp.
		user.Add("freeCredits", INITIAL_CREDIT_AMOUNT);
		user.Add("paidCredits", 0);
		user.Add("following", new List<string>());
		user.Add("followed", new List<string>());
		user.Add("exp", 0);
		user.Add("level", 1);
		user.Add("nowRoom", "0");
		user.Add("loginType", (int)LOGIN_TYPE.GUEST);
		// Country comes from the "flag" player preference and falls back to "unknown" when it was
		// never set.
		user.Add("country", PlayerPrefs.GetString("flag", "unknown"));
		user.Add("isActive", false);

		SignUp(_callback, password);
	}

	/// <summary>
	/// Shared second half of CreateGuest and CreateUser. It registers the prepared user, then looks
	/// up the "user" row with the same userName and loads it into userData. Result is true only if
	/// that row exists.
	/// </summary>
	private static void SignUp(DBuserCallBack _callback, string _password) {
		bool retval = false;
		bool networkError = false;
		errorMessage = string.Empty;
		ncmbError = null;

		//ユーザー情報の登録
		user.SignUpAsync(delegate(NCMBException e) {
			Debug.Log("SignUp");
			//ユーザー登録に成功した場合
			if(e == null) {
				// After sign-up the ACL is set and saved with no completion handler, so the lookup
				// below does not wait for this save and its outcome is never reported.
				user.ACL = new NCMBACL("*");
				user.SaveAsync();

				//Queryオブジェクト作成
			    NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject> ("user");

				//ユーザ名を指定して検索
				query.WhereEqualTo ("userName", user.UserName);

				//データストアにアクセス
				query.FindAsync ((List<NCMBObject> objList ,NCMBException ee) => {
					Debug.Log("SignUp FindAsync " + ee);
					if (ee == null) {
						Debug.Log("SignUp FindAsync count " + objList.Count);
						// Sign-up can succeed while the matching "user" row is missing; that still
						// reports (false, false) with the fixed error text.
						if (0 < objList.Count) {
				    		userData = objList [0];
							userPassword = _password;
							networkError = false;
							retval = true;
			    		} else {
				    		errorMessage = "ユーザーレコード取得エラー";
							networkError = false;
							retval = false;
			    		}

						if (_callback != null) {
							_callback(retval, networkError);
						}
	    			} else {
						errorMessage = ee.ErrorMessage;
						ncmbError = ee;
						if (ee.ErrorCode == "1") {
							networkError = true;
							retval = false;
						} else {
							networkError = false;
							retval = false;
						}
						if (_callback != null) {
							_callback(retval, networkError);
						}
					}
				});
			} else {
				Debug.Log("SignUp error " + e.ErrorMessage);
		    	//ユーザー登録に失敗した場合
				errorMessage = e.ErrorMessage;
				ncmbError = e;
				if (e.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					retval = false;
					networkError = false;
				}
				if (_callback != null) {
					_callback(retval, networkError);
				}
			}
		});
	}

	// reload
	public static void RefreshUserInfo(DBuserCallBack _callback) {
		bool retval = false;
		bool networkError = false;
		isNowLoading = true;

		errorMessage = string.Empty;
		ncmbError = null;
		userData.FetchAsync(delegate(NCMBException e) {
			if (e == null) {
				retval = true;
				networkError = false;
	    	} else {
				// error
				errorMessage = e.ErrorMessage;
				ncmbError = e;
				if (e.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					retval = false;
					networkError = false;
				}
			}

			if (_callback != null) {
				_callback(retval, networkError);
			}
			isNowLoading = false;

	    });
	}

	/// <summary>
	/// Same setup as CreateGuest, but with caller-supplied name, mail and password. loginType
	/// records whether the account came from the Facebook flow.
	/// </summary>
	public static void CreateUser(DBuserCallBack _callback, string _userName, string _password, string _email, bool _isFacebook) {
		Debug.Log("CreateUser " + Config.localUserName);

		// Create New User
		user = new NCMBUser();
		user.UserName = _userName;
		user.Email = _email;
		user.Password = _password;
		// key added
		user.Add("gold", 0);
		user.Add("freeCredits", INITIAL_CREDIT_AMOUNT);
		user.Add("paidCredits", 0);
		user.Add("following", new List<string>());
		user.Add("followed", new List<string>());
		user.Add("exp", 0);
		user.Add("level", 1);
		user.Add("nowRoom", "0");
		// if FacebookLogin
		if (_isFacebook == false) {
			user.Add("loginType", (int)LOGIN_TYPE.USER);
		} else {
			user.Add("loginType", (int)LOGIN_TYPE.FACEBOOK);
		}
		user.Add("country", PlayerPrefs.GetString("flag", "unknown"));
		user.Add("isActive", false);

		// Stored before sign-up, so userPassword holds this password even if the sign-up then
		// fails.
		userPassword = _password;
		SignUp(_callback, _password);
	}

	/// <summary>
	/// Saves the session user, then re-fetches userData. If both succeed, _callback is passed on to
	/// SystemControl.LoadAvatarFromServer instead of being called here. errorMessage is not cleared
	/// at the start, so an old message may remain when everything succeeds.
	/// </summary>
	public static void SaveUser(DBuserCallBack _callback) {
		bool retval = false;
		bool networkError = false;

		user.SaveAsync(delegate(NCMBException e) {
			//ユーザー情報の保存に成功した場合
			if(e == null) {
				userData.FetchAsync(delegate(NCMBException ee) {
					if (ee == null) {
						SystemControl.LoadAvatarFromServer(_callback, user.ObjectId);
						networkError = false;
						retval = true;
			    	} else {
						// error
						errorMessage = ee.ErrorMessage;
						ncmbError = ee;
						if (ee.ErrorCode == "1") {
							networkError = true;
							retval = false;
						} else {
							networkError = false;
							retval = false;
						}
						if (_callback != null) {
							_callback(retval, networkError);
						}
					}
		    	});
			} else {
				errorMessage = e.ErrorMessage;
		    	//ユーザー情報の保存に失敗した場合
				ncmbError = e;
				if (e.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
				if (_callback != null) {
					_callback(retval, networkError);
				}
			}
		});
	}

	/// <summary>
	/// Logs in with the name and password stored in Config, then renames the account and changes
	/// its mail address to the given values and saves it. _password is not used by this method.
	/// </summary>
	private static void LoginAndSaveUser(DBuserCallBack _callback, string _userName, string _password, string _email) {
		bool retval = false;
		bool networkError = false;
		// ローカルに保存されたユーザー名とパスワードでログイン
		NCMBUser.LogInAsync(Config.localUserName, Config.localPassword, (NCMBException e) => {
			// login success
			if (e == null) {
				user = NCMBUser.CurrentUser;
				user.UserName = _userName;
				user.Email = _email;
				user.SaveAsync( (NCMBException ee) => {
					//ユーザー情報の更新に成功した場合
					if(ee == null) {
						retval = true;
						if (_callback != null) {
							_callback(retval, networkError);
						}
					} else {
						// error
						errorMessage = ee.ErrorMessage;
						ncmbError = ee;
						if (ee.ErrorCode == "1") {
							networkError = true;
							retval = false;
						} else {
							networkError = false;
							retval = false;
						}
						if (_callback != null) {
							_callback(retval, networkError);
						}
					}
		    	});
			} else {
				errorMessage = e.ErrorMessage;
				ncmbError = e;
				if (e.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
				if (_callback != null) {
					_callback(retval, networkError);
				}
			}
		});
	}

	/// <summary>
	/// Asks the server to send a password-reset mail to _email. result reflects only whether the
	/// request was accepted.
	/// </summary>
	public static void PasswordReset(DBuserCallBack _callback, string _email) {
		bool retval = false;
		bool networkError = false;
		NCMBUser.RequestPasswordResetAsync(_email, delegate(NCMBException e) {
			//パスワード申請メール要求終了
    		if (e == null) {
				//成功した場合
				retval = true;
			} else {
				// error
				errorMessage = e.ErrorMessage;
				ncmbError = e;
				if (e.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
			}

			if (_callback != null) {
				_callback(retval, networkError);
			}
		});
	}

	/// <summary>
	/// Resets the duplicate guard, so the next id-tagged AddChips call runs even if it reuses the
	/// last id.
	/// </summary>
	public static void ClearAddChipId() {
		addChipId = string.Empty;
	}

	/// <summary>
	/// Id-tagged AddChips. A call whose id equals the last recorded id does nothing, and its
	/// callback is not called. The id is recorded only when no AddChips is in flight. If one is in
	/// flight, the inner call rejects with (false, false) and a retry with the same id can still
	/// get through.
	/// </summary>
	public static void AddChips(DBuserCallBack _callback, long _chipsToAdd, bool isFreeCredits, string id) {
		if (addChipId != id) {
			if (!isAddChipUsing) {
				addChipId = id;
			}
			AddChips(_callback, _chipsToAdd, isFreeCredits);
		}
	}

	// add chip method
	// _chipsToAdd : + --- add chip
	// _chipsToAdd : - --- reduce chip
	// isFreeCredits : 0 --- purchased chip
	// isFreeCredits : 1 --- free chip
	public static void AddChips(DBuserCallBack _callback, long _chipsToAdd, bool isFreeCredits) {
		if (isAddChipUsing) {
			if (_callback != null) {
				_callback(false, false);
			}
			return;
		}
		isAddChipUsing = true;
		Debug.Log("AddChips " + _chipsToAdd);
		bool retval = false;
		bool networkError = false;

		// Current totals come from the local userData copy, so they reflect the last fetch or save
		// rather than a fresh server read.
		freeCredits = Convert.ToInt64(userData["freeCredits"]);
		paidCredits = Convert.ToInt64(userData["paidCredits"]);

		long chipsToAdd = _chipsToAdd;
		// Caps the change at MAX_CHIP. For example, with credits 30 below the cap, a request to
		// add 50 becomes 30 and the over-limit dialog is shown. The dialog also appears when the
		// sum lands exactly on the cap.
		if ((freeCredits + paidCredits + chipsToAdd) >= SystemControl.MAX_CHIP) {
			chipsToAdd = SystemControl.MAX_CHIP - (freeCredits + paidCredits);
			SystemControl.ShowMessageDialog(LanguageController.Read("ERROR_OVER_CHIP"));
		}

		// The branch depends on the sign of the original request, while the amounts come from the
		// capped value. A request of 0 goes to the subtract branch and changes nothing.
		if (0 < _chipsToAdd) {
			// add chips
			if (isFreeCredits) {
				userData.Increment("freeCredits", chipsToAdd);
			} else {
				userData.Increment("paidCredits", chipsToAdd);
			}
		} else {
			// subtract chips
			long chipToSubtractAll = chipsToAdd * -1;
			long paidCreditsToSubtract;
			long freeCreditsToSubtract;
			// Paid credits are spent first, then free ones. With paid 30 and free 100, subtracting
			// 50 takes all 30 paid and 20 free. With paid 30 and free 10, the same request takes
			// all 40, and the shortfall is dropped rather than reported.
			if (chipToSubtractAll <= paidCredits) {
				paidCreditsToSubtract = chipToSubtractAll;
				freeCreditsToSubtract = 0;
			} else {
				long freeCreditsNeeded = chipToSubtractAll - paidCredits;
				if (freeCreditsNeeded <= freeCredits) {
					paidCreditsToSubtract = paidCredits;
					freeCreditsToSubtract = freeCreditsNeeded;
				} else {
					paidCreditsToSubtract = paidCredits;
					freeCreditsToSubtract = freeCredits;
				}
			}
			userData.Increment("paidCredits", paidCreditsToSubtract * -1);
			userData.Increment("freeCredits", freeCreditsToSubtract * -1);
		}

		// On success _callback is handed to DBleaderBoard.AppendRankingData with the capped amount
		// and the save's update time, instead of being called here.
		userData.SaveAsync(delegate(NCMBException ee) {
			//ユーザー情報の更新に成功した場合
			if(ee == null) {
				retval = true;
				DBleaderBoard.AppendRankingData(_callback, chipsToAdd, userData.UpdateDate.Value);
			} else {
				// error
				errorMessage = ee.ErrorMessage;
				ncmbError = ee;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
				if (_callback != null) {
					_callback(retval, networkError);
				}
			}
			// Runs after either outcome, so a failed save still releases the guard for the next
			// call.
			isAddChipUsing = false;
		});

	}
///////////////////////////////////////////////////
						// subtract chip method
						public static void SubtractChips(DBuserCallBack _callback, long _itemQty) {
							// Subtraction is AddChips with a negated amount. The free/paid flag is
							// ignored on that path because it always spends paid credits before
							// free ones.
							AddChips(_callback, _itemQty * -1, true);
						}

						/// <summary>
						/// Chip-to-gold exchange: spends _itemQty chips and grants exactly 1 gold,
						/// whatever the quantity.
						/// </summary>
						public static void ExchangeChipsToGolds(DBuserCallBack _callback, long _itemQty) {
							chipsToExchange = _itemQty;
							ExchangeChipsToGolds_callback(_callback);
						}
						public static void ExchangeChipsToGolds_callback(DBuserCallBack _callback) {
							long paidCreditsToSubtract = 0;
							long freeCreditsToSubtract = 0;

							long freeCreditsNeeded = 0;

							bool retval = false;
							bool networkError = false;

							freeCredits = Convert.ToInt64(userData["freeCredits"]);
							paidCredits = Convert.ToInt64(userData["paidCredits"]);

							// Same paid-first order as AddChips, but an insufficient balance fails
							// instead of being clamped. For example, exchanging 1000 with paid 400
							// and free 2000 leaves paid 0 and free 1400 and adds 1 gold. With paid
							// 400 and free 500 nothing changes.
							if (chipsToExchange <= paidCredits) {
								paidCreditsToSubtract = chipsToExchange;
								freeCreditsToSubtract = 0;
								retval = true;
							} else {
								freeCreditsNeeded = chipsToExchange - paidCredits;
								if (freeCreditsNeeded <= freeCredits) {
									paidCreditsToSubtract = paidCredits;
									freeCreditsToSubtract = freeCreditsNeeded;
									retval = true;
								} else {
									retval = false;
								}
							}

							if (retval) {
								// The static mirrors are updated at once, before the save result
								// is known.
								paidCredits -= paidCreditsToSubtract;
								freeCredits -= freeCreditsToSubtract;
								userData.Increment("paidCredits", paidCreditsToSubtract * -1);
								userData.Increment("freeCredits", freeCreditsToSubtract * -1);
								userData.Increment("gold", 1);

								userData.SaveAsync(delegate(NCMBException ee) {
									// ユーザー情報の更新に成功した場合
									if(ee == null) {
										retval = true;
									} else {
										// error
										errorMessage = ee.ErrorMessage;
										ncmbError = ee;
										if (ee.ErrorCode == "1") {
											networkError = true;
											retval = false;
										} else {
											networkError = false;
											retval = false;
										}
									}
									if (_callback != null) {
										_callback(retval, networkError);
									}
								});
							} else {
								// Failure from too few chips sends no request and sets a localized
								// message; networkError stays false.
								retval = false;
								networkError = false;
								errorMessage = LanguageController.Read("ERROR_EXCHANGE_CHIPS_TO_GOLDS_FAILED");
								if (_callback != null) {
									_callback(retval, networkError);
								}
							}
						}

						/// <summary>
						/// Gold-to-chip exchange: consumes 1 gold and grants _itemQty free credits.
						/// </summary>
						public static void ExchangeGoldsToChips(DBuserCallBack _callback, long _itemQty) {
							chipsToExchange = _itemQty;
							ExchangeGoldsToChips_callback(_callback);
						}
						public static void ExchangeGoldsToChips_callback(DBuserCallBack _callback) {
							bool retval = false;
							bool networkError = false;

							// At least one gold is required. With 0 gold the call fails locally
							// with a localized message and nothing is saved.
							retval = (0 < Convert.ToInt64(userData["gold"])) ? true : false;
							if (retval == false) {
								retval = false;
								networkError = false;
								errorMessage = LanguageController.Read("ERROR_EXCHANGE_GOLDS_TO_CHIPS_FAILED");
								if (_callback != null) {
									_callback(retval, networkError);
								}
								return;
							}

							// The amount goes to free credits only, and no MAX_CHIP cap is applied
							// here.
							freeCredits += chipsToExchange;
							userData.Increment("freeCredits", chipsToExchange);
							userData.Increment("gold", -1);

							userData.SaveAsync(delegate(NCMBException ee) {
								// ユーザー情報の更新に成功した場合
								if(ee == null) {
									retval = true;
								} else {
									// error
									errorMessage = ee.ErrorMessage;
									ncmbError = ee;
									if (ee.ErrorCode == "1") {
										networkError = true;
										retval = false;
									} else {
										networkError = false;
										retval = false;
									}
								}
								if (_callback != null) {
									_callback(retval, networkError);
								}
							});

				}
///////////////////////////////////////////////////
	public static void AddFollow(DBuserCallBack _callback, string _objectId, bool isDelete) {
		bool retval = false;
		bool networkError = false;

		following = new List<string>();
		followed = new List<string>();
		// own follow list
		IList followTemp = (IList)userData ["following"];
		for (int i = 0; i < followTemp.Count; i++) {
			following.Add(Convert.ToString(followTemp[i]));
		}
		// target follwed list
		followTemp = (IList)targetUserData ["followed"];
		for (int i = 0; i < followTemp.Count; i++) {
			followed.Add(Convert.ToString(followTemp[i]));
		}

		bool is_exist = false;
		for (int i = 0; i < following.Count; i++) {
			if (following [i].ToString() == _objectId) {
				is_exist = true;
				break;
			}
		}

		// add
		if ((is_exist == false) && (isDelete == false)) {
			following.Add(_objectId);
		} else if (is_exist == true) {
			if (isDelete) {
				following.Remove(_objectId);
			}
		}

		is_exist = false;
		for (int i = 0; i < followed.Count; i++) {
			if (followed [i].ToString() == user.ObjectId) {
				is_exist = true;
				break;
			}
		}

		// add
		if ((is_exist == false) && (isDelete == false)) {
			followed.Add(user.ObjectId);
		} else if (is_exist == true) {
			if (isDelete) {
				followed.Remove(user.ObjectId);
			}
		}

		// Both records are changed locally before either save, so the target's "followed" list is
		// changed on the local copy even if the first save fails.
		userData ["following"] = following;
		targetUserData ["followed"] = followed;

		// The two saves run one after the other, and _callback fires once after the second.
		// Success needs the first save to succeed and the second not to fail. When both fail,
		// errorMessage and ncmbError come from the target save.
		userData.SaveAsync(delegate(NCMBException ee) {
			//ユーザー情報の更新に成功した場合
			if(ee == null) {
				retval = true;
			} else {
				// error
				errorMessage = ee.ErrorMessage;
				ncmbError = ee;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
			}
			targetUserData.SaveAsync(delegate(NCMBException eeTarget) {
				//ユーザー情報の更新に失敗した場合
				if(eeTarget != null) {
					// error
					errorMessage = eeTarget.ErrorMessage;
					ncmbError = eeTarget;
					if (eeTarget.ErrorCode == "1") {
						networkError = true;
						retval = false;
					} else {
						networkError = false;
						retval = false;
					}
				}
				if (_callback != null) {
					_callback(retval, networkError);
				}
			});
		});
	}

	/// <summary>
	/// Adds _itemQty to "exp" and saves; a negative amount lowers it.
	/// </summary>
	public static void AddExp(DBuserCallBack _callback, long _itemQty) {
		bool retval = false;
		bool networkError = false;

		userData.Increment("exp", _itemQty);

		userData.SaveAsync(delegate(NCMBException ee) {
			// ユーザー情報の更新に成功した場合
			if(ee == null) {
				retval = true;
			} else {
				// error
				errorMessage = ee.ErrorMessage;
				ncmbError = ee;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
			}
			// コールバク関数を呼び出す
			if (_callback != null) {
				_callback(retval, networkError);
			}
		});
	}

	//レベル加算
	public static void AddLevel(DBuserCallBack _callback, long _itemQty) {
		bool retval = false;
		bool networkError = false;

		userData.Increment("level", _itemQty);

		userData.SaveAsync(delegate(NCMBException ee) {
			// ユーザー情報の更新に成功した場合
			if(ee == null) {
				retval = true;
			} else {
				// error
				errorMessage = ee.ErrorMessage;
				ncmbError = ee;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
			}
			// コールバク関数を呼び出す
			if (_callback != null) {
				_callback(retval, networkError);
			}
		});
	}

	/// <summary>
	/// Records the room the player is in ("0" for new accounts) in "nowRoom".
	/// </summary>
	public static void ChangeRoom(DBuserCallBack _callback, string _roomId) {
		bool retval = false;
		bool networkError = false;

		userData["nowRoom"] = _roomId;

		userData.SaveAsync(delegate(NCMBException ee) {
			//ユーザー情報の更新に成功した場合
			if(ee == null) {
				retval = true;
			} else {
				// error
				errorMessage = ee.ErrorMessage;
				ncmbError = ee;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
			}
			if (_callback != null) {
				_callback(retval, networkError);
			}
		});
	}

	/// <summary>
	/// Marks the account active or inactive from this device. A random 16-character device token is
	/// created once and kept in the "ACTIVE_DEVICE" player preference. activeDevice gets the token
	/// when active and an empty string when inactive, and activeTime gets the current UTC time.
	/// GetActive reads these fields.
	/// </summary>
	public static void ChangeActive(DBuserCallBack _callback, bool isActive) {
		bool retval = false;
		bool networkError = false;

		if (!userData.ContainsKey("isActive")) {
			userData.Add("isActive", isActive);
		} else {
			userData["isActive"] = isActive;
		}

		string randString = PlayerPrefs.GetString("ACTIVE_DEVICE", string.Empty);
		if (randString == string.Empty) {
			randString = StringUtils.GeneratePassword(16);
			PlayerPrefs.SetString("ACTIVE_DEVICE", randString);
			Debug.Log("PlayerPrefs.SetString(ACTIVE_DEVICE " + randString);
		}

		if (!isActive) {
			randString = string.Empty;
		}

		if (!userData.ContainsKey("activeDevice")) {
			userData.Add("activeDevice", randString);
		} else {
			userData["activeDevice"] = randString;
		}

		if (!userData.ContainsKey("activeTime")) {
			userData.Add("activeTime", System.DateTime.UtcNow);
		} else {
			userData["activeTime"] = System.DateTime.UtcNow;
		}
		// The token is written to PlayerPrefs before the server save, so it stays the same across
		// later calls even if this save fails.
		PlayerPrefs.Save();

		userData.SaveAsync(delegate(NCMBException ee) {
			//ユーザー情報の更新に成功した場合
			if(ee == null) {
				retval = true;
				if (_callback != null) {
					_callback(retval, networkError);
				}
			} else {
				// error
				errorMessage = ee.ErrorMessage;
				ncmbError = ee;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
				if (_callback != null) {
					_callback(retval, networkError);
				}
			}
		});
	}

	/// <summary>
	/// Generic setter: writes or adds any key on userData and saves. On failure it sets
	/// errorMessage but leaves ncmbError unchanged.
	/// </summary>
	public static void ChangeUserData(DBuserCallBack _callback, string _key, object _value) {
		bool retval = false;
		bool networkError = false;

		if (userData.ContainsKey(_key)) {
			userData[_key] = _value;
		} else {
			userData.Add(_key, _value);
		}

		userData.SaveAsync(delegate(NCMBException ee) {
			//ユーザー情報の更新に成功した場合
			if(ee == null) {
				retval = true;
				if (_callback != null) {
					_callback(retval, networkError);
				}
			} else {
				// error
				errorMessage = ee.ErrorMessage;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
				if (_callback != null) {
					_callback(retval, networkError);
				}
			}
		});
	}

	/// <summary>
	/// Finds a player by any NCMBUser field. Exactly one match is required. Zero or several matches
	/// set targetUserData to null and report (false, false), and AddFollow cannot be used until a
	/// later lookup succeeds.
	/// </summary>
	public static void GetTargetUserData(DBuserCallBack _callback, string _paramKey, string _paramValue) {
		bool retval = false;
		bool networkError = false;

		//Queryオブジェクト作成
	    NCMBQuery<NCMBUser> query = NCMBUser.GetQuery();

			//ユーザ名を指定して検索
			query.WhereEqualTo(_paramKey, _paramValue);

			//データストアにアクセス
			query.FindAsync((List<NCMBUser> objList ,NCMBException ee) => {
				if (ee == null) {
					//検索成功時の処理
					if (objList.Count == 1) {
			    		targetUserData = objList [0];
						networkError = false;
						retval = true;
		    		} else {
		    			targetUserData = null;
			    		errorMessage = "ユーザーレコード取得エラー";
						networkError = false;
						retval = false;
		    		}
					if (_callback != null) {
						_callback(retval, networkError);
					}
		    	} else {
					// failed
					errorMessage = ee.ErrorMessage;
					ncmbError = ee;
					if (ee.ErrorCode == "1") {
						networkError = true;
						retval = false;
					} else {
						networkError = false;
						retval = false;
					}
					if (_callback != null) {
						_callback(retval, networkError);
					}
				}
			});
	}

	/// <summary>
	/// Loads the "user" rows whose objectId is in _objectId. Rows missing from the store are just
	/// absent from the result. An empty result counts as failure and leaves targetUserDataAll
	/// unchanged.
	/// </summary>
	public static void GetTargetUserDataAll(DBuserCallBack _callback, string[] _objectId) {
		bool retval = false;
		bool networkError = false;

		//Queryオブジェクト作成
	    NCMBQuery<NCMBObject> query =new NCMBQuery<NCMBObject> ("user");
		query.WhereContainedIn ("objectId", _objectId);
		//データストアにアクセス
		query.FindAsync((List<NCMBObject> objList ,NCMBException ee) => {

			if (ee == null) {
				//検索成功時の処理
				if (0 < objList.Count) {
		    		targetUserDataAll = objList;
					networkError = false;
					retval = true;
	    		} else {
		    		errorMessage = "ユーザーレコード取得エラー";
					networkError = false;
					retval = false;
	    		}
	    	} else {
				// failed
				errorMessage = ee.ErrorMessage;
				ncmbError = ee;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
			}
			if (_callback != null) {
				_callback(retval, networkError);
			}
		});
	}

	// timeUpdateにより時間の更新も
	public static void SaveChipRecover(DBuserCallBack _callback, int _num, bool _isTimeUpdate, DateTime _time) {


		bool retval = false;
		bool networkError = false;

		if (userData.ContainsKey("chipRecoverNum")) {
			userData["chipRecoverNum"] = _num;
		} else {
			userData.Add("chipRecoverNum", _num);
		}
		if (_isTimeUpdate) {
			if (userData.ContainsKey("chipRecoverTime")) {
				userData["chipRecoverTime"] = _time;
			} else {
				userData.Add("chipRecoverTime", _time);
			}
		}

		userData.SaveAsync(delegate(NCMBException ee) {
			if(ee == null) {
				retval = true;
				if (_callback != null) {
					_callback(retval, networkError);
				}
    		} else {
				// error
				errorMessage = ee.ErrorMessage;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
				if (_callback != null) {
					_callback(retval, networkError);
				}
			}
		});
	}

	/// <summary>
	/// Saves the lobby-entry changes in one request. freeCredits rises by _addChip, level rises by
	/// _level, and _exp is subtracted from exp. For example, _level 1 and _exp 500 level up once
	/// and use 500 exp. A _chipRecovorNum of -1 skips both recovery fields, and DateTime.MinValue
	/// skips rankingRefleshTime.
	/// </summary>
	public static void SaveEnterLobby(DBuserCallBack _callback, long _addChip, int _level, long _exp, DateTime _lastBootTime, int _chipRecovorNum, bool _isChipRecovorTimeUpdate, DateTime _chipRecovorTime, DateTime _rankingRefleshTime) {
		bool retval = false;
		bool networkError = false;

		isNowLoading = true;
		userData.Increment("freeCredits", _addChip);
		userData.Increment("level", _level);
		userData.Increment("exp", _exp * -1);
		if (userData.ContainsKey("lastBootTime")) {
			userData["lastBootTime"] = _lastBootTime;
		} else {
			userData.Add("lastBootTime", _lastBootTime);
		}
		if (_chipRecovorNum != -1) {

			if (userData.ContainsKey("chipRecoverNum")) {
				userData["chipRecoverNum"] = _chipRecovorNum;
			} else {
				userData.Add("chipRecoverNum", _chipRecovorNum);
			}
			if (_isChipRecovorTimeUpdate) {
				if (userData.ContainsKey("chipRecoverTime")) {
					userData["chipRecoverTime"] = _chipRecovorTime;
				} else {
					userData.Add("chipRecoverTime", _chipRecovorTime);
				}
			}
		}
		if (_rankingRefleshTime != DateTime.MinValue) {
			if (userData.ContainsKey("rankingRefleshTime")) {
				userData["rankingRefleshTime"] = _rankingRefleshTime;
			} else {
				userData.Add("rankingRefleshTime", _rankingRefleshTime);
			}
		}

		userData.SaveAsync(delegate(NCMBException ee) {
			if(ee == null) {
				retval = true;
				if (_callback != null) {
					_callback(retval, networkError);
				}
    		} else {
				// error
				errorMessage = ee.ErrorMessage;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
				if (_callback != null) {
					_callback(retval, networkError);
				}
			}
			isNowLoading = false;
		});
	}

	/// <summary>
	/// Queries the "installation" class with no conditions and puts every returned row into
	/// targetUserDataAll, the same field GetTargetUserDataAll fills. An empty result counts as
	/// failure.
	/// </summary>
	public static void AddUserIdForPushNotification(DBuserCallBack _callback) {
		bool retval = false;
		bool networkError = false;

		// Inastallationクラスの検索条件を作成
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject> ("installation");

		query.FindAsync((List<NCMBObject> objList ,NCMBException ee) => {

			if (ee == null) {
				//検索成功時の処理
				if (0 < objList.Count) {
		    		targetUserDataAll = objList;
					networkError = false;
					retval = true;
	    		} else {
		    		errorMessage = "ユーザーレコード取得エラー";
					networkError = false;
					retval = false;
	    		}
	    	} else {
				// failed
				errorMessage = ee.ErrorMessage;
				ncmbError = ee;
				if (ee.ErrorCode == "1") {
					networkError = true;
					retval = false;
				} else {
					networkError = false;
					retval = false;
				}
			}
			if (_callback != null) {
				_callback(retval, networkError);
			}
		});
	}

	// Credits user sum
	public static long GetCreditsAll() {
		// Balance is free plus paid credits. For example, free 100000 and paid 500 give 100500.
		return Convert.ToInt64(userData["freeCredits"]) + Convert.ToInt64(userData["paidCredits"]);
	}

	/// <summary>
	/// Same sum for another player's record, such as one from targetUserDataAll.
	/// </summary>
	public static long GetCreditsAll(NCMBObject _target) {
		return Convert.ToInt64(_target["freeCredits"]) + Convert.ToInt64(_target["paidCredits"]);
	}

	public static int GetLevel() {
		return Convert.ToInt32(userData["level"]);
	}

	public static long GetExp() {
		return Convert.ToInt64(userData["exp"]);
	}

	public static string GetCountry() {
		// Missing, null and empty values all fall back to "unknown", the same default used when
		// the account was created.
		if (userData.ContainsKey("country") == false || userData["country"] == null || userData["country"].ToString() == string.Empty) {
			return "unknown";
		}

		return userData["country"].ToString();
	}

	/// <summary>
	/// True only when the record is marked active by a different device within the last hour. A
	/// flag set from this device returns false, as does one set more than an hour ago. For example,
	/// another device that set it 30 minutes ago gives true, and one that set it 2 hours ago gives
	/// false.
	/// </summary>
	public static bool GetActive() {
		if ((userData.ContainsKey("isActive")) && ((bool)userData["isActive"] == true)) {
			// A missing activeDevice key also ends in false, since the hour check is only reached
			// when that key exists and differs.
			if ((userData.ContainsKey("activeDevice")) && (userData["activeDevice"].ToString() != PlayerPrefs.GetString("ACTIVE_DEVICE", string.Empty))) {
				TimeSpan span = System.DateTime.UtcNow - (System.DateTime)userData["activeTime"];
				Debug.Log("span.TotalHours " + System.DateTime.UtcNow + " " + (System.DateTime)userData["activeTime"] + " " + span.TotalHours);
				return span.TotalHours < 1;
			}
			return false;
		} else {
			return false;
		}
	}
}
