/*
 * Opens the URL with Application.OpenURL only if some part of it matches the http or https address
 * pattern, then finishes at once either way.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Alex")]
	public class RZ_OpenWebPage : FsmStateAction
	{
		public FsmString URL = new FsmString();

		public override void OnEnter()
		{
			string regex = @"(http|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?";
			Regex r = new Regex(regex);

			if(!URL.IsNone && URL.Value.Length > 0)
			{
				MatchCollection mc = r.Matches(URL.Value);

				if(mc.Count > 0)
					Application.OpenURL(URL.Value);
			}

			Finish();
		}
	}
}
