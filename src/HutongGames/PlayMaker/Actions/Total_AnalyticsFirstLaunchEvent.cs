using UnityEngine;
using UnityEngine.Analytics;
using System;
namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Sends one analytics event, chosen by eventVariable, each time the state is entered.
	/// </summary>
	public class Total_AnalyticsFirstLaunchEvent : FsmStateAction
	{
		public EventVariants eventVariable;

		public FsmString FirstLaunchMiniGame;

		public override void OnEnter()
		{
			EventVariants eventVariants = eventVariable;
			switch (eventVariants)
			{
			case EventVariants.TimeBetweenFirstLaunchAndFirstMiniGame:
				// Sent once per session: the global flag stops repeats, but it is not saved in
				// PlayerPrefs.
				if (PlayerPrefs.GetString("Total/FirstLaunch") == "True" && !FsmVariables.GlobalVariables.GetFsmBool("Total/TimeBetweenFirstLaunchAndFirstMiniGame").Value)
				{
					// Needs "Total/FirstLaunchTime" in a format DateTime.Parse reads, otherwise it
					// throws.
					DateTime dateTime = DateTime.Parse(PlayerPrefs.GetString("Total/FirstLaunchTime"));
					Debug.Log("TimeBetweenFirstLaunchAndFirstMiniGame: " + (int)(DateTime.Now - dateTime).TotalSeconds + " seconds");
					Analytics.CustomEvent("TimeBetweenFirstLaunchAndFirstMiniGame", new System.Collections.Generic.Dictionary<string, object>
					{
						{
							"Time",
							((int)(DateTime.Now - dateTime).TotalSeconds).ToString()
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
			case EventVariants.FirstMiniGameAfterPurchase:
				// Here the flag means pending: it is sent once and then cleared.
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
				DateTime dateTime3 = DateTime.Parse(PlayerPrefs.GetString("Total/FirstLaunchTime"));
				string text = string.Empty;
				// The hour buckets cover the first day, where Hours is the whole count. Hours of 0
				// and 1 both give "0-1 hour".
				if ((DateTime.Now - dateTime3).Days < 1)
				{
					if ((DateTime.Now - dateTime3).Hours <= 1)
					{
						text = "0-1 hour";
					}
					else if ((DateTime.Now - dateTime3).Hours <= 5)
					{
						text = "1-5 hour";
					}
					else if ((DateTime.Now - dateTime3).Hours <= 10)
					{
						text = "5-10 hour";
					}
					else if ((DateTime.Now - dateTime3).Hours <= 23)
					{
						text = "10-23 hour";
					}
				}
				else if ((DateTime.Now - dateTime3).Days <= 3)
				{
					text = "2-3 days";
				}
				else if ((DateTime.Now - dateTime3).Days <= 7)
				{
					text = "3-7 days";
				}
				else if ((DateTime.Now - dateTime3).Days <= 10)
				{
					text = "7-10 days";
				}
				else if ((DateTime.Now - dateTime3).Days <= 15)
				{
					text = "10-15 days";
				}
				else if ((DateTime.Now - dateTime3).Days <= 30)
				{
					text = "15-30 days";
				}
				else if ((DateTime.Now - dateTime3).Days >= 30)
				{
					// Days 30 is caught by the branch above, so this one is reached only for 31
					// and more.
					text = "30+ days";
				}
				Debug.Log("TimeBetweenInstallAndPurchase: " + text);
				Analytics.CustomEvent("TimeBetweenInstallAndPurchase", new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"TimeGroup",
						text
					}
				});
				break;
			}
			case EventVariants.PlayingTimeBeforePurchase:
			{
				string text2 = string.Empty;
				float num = PlayerPrefs.GetInt("Total/IAPwait");
				// Each bound is inclusive, e.g. 10 gives "0-10 seconds", 11 gives "10-30 seconds",
				// and above 10800 gives ">3 hour".
				text2 = ((!(num <= 10f)) ? ((!(num <= 30f)) ? ((!(num <= 180f)) ? ((!(num <= 300f)) ? ((!(num <= 600f)) ? ((!(num <= 1200f)) ? ((!(num <= 3600f)) ? ((!(num <= 10800f)) ? ">3 hour" : "1-3 hour") : "20-60 min") : "10-20 min") : "300-600 seconds") : "180-300 seconds") : "30-180 seconds") : "10-30 seconds") : "0-10 seconds");
				Debug.Log("PlayingTimeBeforePurchase: " + text2);
				Analytics.CustomEvent("PlayingTimeBeforePurchase", new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"PlayingTime",
						text2
					}
				});
				break;
			}
			}
		}
	}
}
