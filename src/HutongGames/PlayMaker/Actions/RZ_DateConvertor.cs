/*
 * Reads a date saved in PlayerPrefs under FF2soonDate in the form year_month_day. The whole days
 * left until that date go into the global int FF2/soonDays and into PlayerPrefs. A saved value of
 * "no", a zero-length value or any parse failure sets the global to 10 and destroys the owner's
 * grandparent object. The value "update" sets the days to 0.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker.Actions
{
    public class RZ_DateConvertor : FsmStateAction
    {
        int second;
        int day;
        int minute;
        int hour;
        int month;
        int year;
        int seporatorIndexM;
        int seporatorIndexD;
        int seporatorIndexH;
        int seporatorIndexMin;

        public override void OnEnter()
        {
            try
            {
                // The fallback is today's year_month_day with 10 appended to the day, so day 3
                // becomes 310.
                var defaultDate = $"{System.DateTime.Now.Year}_{System.DateTime.Now.Month}_{System.DateTime.Now.Day}10";
                if (PlayerPrefs.GetString("FF2soonDate", defaultDate) == "no")
                {
                    FsmVariables.GlobalVariables.GetFsmInt("FF2/soonDays").Value = 10;
                    Object.Destroy(Owner.transform.parent.parent.gameObject);

                }
                else if (PlayerPrefs.GetString("FF2soonDate", defaultDate).Length != 0)
                {
                    if (PlayerPrefs.GetString("FF2soonDate", defaultDate) != "update")
                    {
                        var dateData = PlayerPrefs.GetString("FF2soonDate", defaultDate);
                        // Expects four year digits, the month from index 5 up to the next
                        // underscore, then the day to the end. With underscores at 4 and 7 in a
                        // 10-character value, the month is characters 5 to 6 and the day
                        // characters 8 to 9.
                        year = int.Parse(dateData.Substring(0, 4));
                        seporatorIndexM = dateData.IndexOf("_", 5);
                        month = int.Parse(dateData.Substring(5, seporatorIndexM - 5));
                        seporatorIndexD = dateData.Length;
                        // A day out of range for the month, such as a fallback 310, makes the
                        // DateTime constructor throw, which leads to the catch block.
                        day = int.Parse(dateData.Substring(seporatorIndexM + 1, seporatorIndexD - (seporatorIndexM + 1)));

                        // The target keeps the current time of day plus one second. That makes the
                        // whole-day difference the number of calendar days ahead: the same day
                        // gives 0 and past days go negative.
                        var date1 = new System.DateTime(year, month, day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second).AddSeconds(1);

                        if ((date1 - System.DateTime.Now).Days <= 0)
                        {
                            PlayerPrefs.SetInt("FF2/soonDays", 0);
                            FsmVariables.GlobalVariables.GetFsmInt("FF2/soonDays").Value = 0;
                        }
                        else
                        {
                            PlayerPrefs.SetInt("FF2/soonDays", (date1 - System.DateTime.Now).Days);
                            FsmVariables.GlobalVariables.GetFsmInt("FF2/soonDays").Value = (date1 - System.DateTime.Now).Days;
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetInt("FF2/soonDays", 0);
                        FsmVariables.GlobalVariables.GetFsmInt("FF2/soonDays").Value = 0;
                    }
                }
                else
                {
                    FsmVariables.GlobalVariables.GetFsmInt("FF2/soonDays").Value = 10;
                    Object.Destroy(Owner.transform.parent.parent.gameObject);
                }
            }
            catch (System.Exception e)
            {
                // Any exception ends here. The raw saved string is logged, the days are set to 10,
                // and the owner's grandparent is destroyed, which needs two ancestors.
                Debug.LogWarning(e + PlayerPrefs.GetString("FF2soonDate"));
                FsmVariables.GlobalVariables.GetFsmInt("FF2/soonDays").Value = 10;
                Object.Destroy(Owner.transform.parent.parent.gameObject);
            }

            Finish();
        }


    }
}
