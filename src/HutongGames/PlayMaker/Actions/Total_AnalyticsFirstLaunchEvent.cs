/*
 * PlayMaker action that sends one of five Unity Analytics custom events, chosen by eventVariable,
 * each with one value and also written to the log. The two first-launch events fire only while the
 * stored Total/FirstLaunch string is "True" and their global FSM bool is false, then set that bool
 * so they are not sent again while it stays true. The after-purchase game event fires while its
 * global bool is true and then clears it. The two remaining events turn a stored launch time or a
 * stored wait count into a bucket label.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;
namespace HutongGames.PlayMaker.Actions
{
	public class Total_AnalyticsFirstLaunchEvent : FsmStateAction
	{
		public EventVariants eventVariable;

		/// <summary>
		/// Game name sent by both the first-launch and the after-purchase game events.
		/// </summary>
		public FsmString FirstLaunchMiniGame;

		public override void OnEnter()
		{
			switch (eventVariable)
			{
			case EventVariants.TimeBetweenFirstLaunchAndFirstMiniGame:
				if (PlayerPrefs.GetString("Total/FirstLaunch") == "True" && !FsmVariables.GlobalVariables.GetFsmBool("Total/TimeBetweenFirstLaunchAndFirstMiniGame").Value)
				{
					// DateTime.Parse throws if the stored time is empty or not parseable in the
					// current culture.
					DateTime firstLaunchTime = DateTime.Parse(PlayerPrefs.GetString("Total/FirstLaunchTime"));
					Debug.Log("TimeBetweenFirstLaunchAndFirstMiniGame: " + (int)(DateTime.Now - firstLaunchTime).TotalSeconds + " seconds");
					// Whole seconds are sent as a string; for example, 95.7 s since first launch
					// gives "95".
					Analytics.CustomEvent("TimeBetweenFirstLaunchAndFirstMiniGame", new System.Collections.Generic.Dictionary<string, object>
					{
						{
							"Time",
							((int)(DateTime.Now - firstLaunchTime).TotalSeconds).ToString()
						}
					});
					FsmVariables.GlobalVariables.GetFsmBool("Total/TimeBetweenFirstLaunchAndFirstMiniGame").Value = true;
				}
				break;
			case EventVariants.FirstLaunchMiniGame:
				if (PlayerPrefs.GetString("Total/FirstLaunch") == "True" && !FsmVariables.GlobalVariables.GetFsmBool("Total/FirstLaunchMiniGame").Value)
				{
					Debug.Log("FirstLaunchMiniGame: " + FirstLaunchMiniGame.Value);
					Analytics.CustomEvent("FirstLaunchMiniGame", new System.Collections.Generic.Dictionary<string, object>
					{
						{
							"Game",
							FirstLaunchMiniGame.Value
						}
					});
					FsmVariables.GlobalVariables.GetFsmBool("Total/FirstLaunchMiniGame").Value = true;
				}
				break;
			// Needs no first-launch check, and clearing its flag lets it fire again whenever
			// something sets the flag back to true.
			case EventVariants.FirstMiniGameAfterPurchase:
				if (FsmVariables.GlobalVariables.GetFsmBool("Total/FirstMiniGameAfterPurchase").Value)
				{
					Debug.Log("FirstMiniGameAfterPurchase: " + FirstLaunchMiniGame.Value);
					Analytics.CustomEvent("FirstMiniGameAfterPurchase", new System.Collections.Generic.Dictionary<string, object>
					{
						{
							"Game",
							FirstLaunchMiniGame.Value
						}
					});
					FsmVariables.GlobalVariables.GetFsmBool("Total/FirstMiniGameAfterPurchase").Value = false;
				}
				break;
			case EventVariants.TimeBetweenInstallAndPurchase:
			{
				// Same parse as above, with the same failure on an empty or unparseable stored
				// time.
				DateTime firstLaunchTime = DateTime.Parse(PlayerPrefs.GetString("Total/FirstLaunchTime"));
				string timeGroup = string.Empty;
				// The hour buckets cover the first day, where Hours is the whole count. Hours of 0
				// and 1 both give "0-1 hour".
				if ((DateTime.Now - firstLaunchTime).Days < 1)
				{
					if ((DateTime.Now - firstLaunchTime).Hours <= 1)
					{
						timeGroup = "0-1 hour";
					}
					else if ((DateTime.Now - firstLaunchTime).Hours <= 5)
					{
						timeGroup = "1-5 hour";
					}
					else if ((DateTime.Now - firstLaunchTime).Hours <= 10)
					{
						timeGroup = "5-10 hour";
					}
					else if ((DateTime.Now - firstLaunchTime).Hours <= 23)
					{
						timeGroup = "10-23 hour";
					}
				}
				else if ((DateTime.Now - firstLaunchTime).Days <= 3)
				{
					timeGroup = "2-3 days";
				}
				else if ((DateTime.Now - firstLaunchTime).Days <= 7)
				{
					timeGroup = "3-7 days";
				}
				else if ((DateTime.Now - firstLaunchTime).Days <= 10)
				{
					timeGroup = "7-10 days";
				}
				else if ((DateTime.Now - firstLaunchTime).Days <= 15)
				{
					timeGroup = "10-15 days";
				}
				else if ((DateTime.Now - firstLaunchTime).Days <= 30)
				{
					timeGroup = "15-30 days";
				}
				else if ((DateTime.Now - firstLaunchTime).Days >= 30)
				{
					timeGroup = "30+ days";
				}
				Debug.Log("TimeBetweenInstallAndPurchase: " + timeGroup);
				Analytics.CustomEvent("TimeBetweenInstallAndPurchase", new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"TimeGroup",
						timeGroup
					}
				});
				break;
			}
			case EventVariants.PlayingTimeBeforePurchase:
			{
				// The stored integer is compared as seconds. For example, 250 fails the 180 test
				// and lands in "180-300 seconds", and 4000 gives "1-3 hour".
				float waitSeconds = PlayerPrefs.GetInt("Total/IAPwait");
				string playingTime = waitSeconds <= 10f ? "0-10 seconds" : waitSeconds <= 30f ? "10-30 seconds" : waitSeconds <= 180f ? "30-180 seconds" : waitSeconds <= 300f ? "180-300 seconds" : waitSeconds <= 600f ? "300-600 seconds" : waitSeconds <= 1200f ? "10-20 min" : waitSeconds <= 3600f ? "20-60 min" : waitSeconds <= 10800f ? "1-3 hour" : ">3 hour";
				Debug.Log("PlayingTimeBeforePurchase: " + playingTime);
				Analytics.CustomEvent("PlayingTimeBeforePurchase", new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"PlayingTime",
						playingTime
					}
				});
				break;
			}
			}
		}
	}
}
