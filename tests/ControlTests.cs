/*
 * Builds a level holding only a toolkit object, then drives OptionSelector and TableSelector with
 * Play's scripted taps, checking which images are shown and which button a tap reports.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// OptionSelector and TableSelector, on an empty level of their own.
/// </summary>
public class ControlTests
{
	static UIToolkit emptyLevel ()
	{
		// Level 9 is given an empty delegate, so the selectors run without any game scene around
		// them.
		Engine.register (9, delegate { });
		Engine.loadLevel (9);
		return new GameObject ("toolkit").AddComponent<UIToolkit> ();
	}

	[Fact]
	public void optionSelectorCyclesBothWaysAndHides ()
	{
		using (Play play = new Play ()) {
			OptionSelector selector = new OptionSelector ();
			selector.imgToolkit = selector.textToolkit = emptyLevel ();
			selector.items = new string[] { "easy", "normal", "hard" };
			selector.Init ();
			// The selector starts on easy, so one left tap wraps to the last item, hard. Two right
			// taps then go hard, easy, normal.
			play.run ("tap left");
			Assert.Contains ("hard", play.shown ());
			play.run ("tap right", "tap right");
			Assert.Contains ("normal", play.shown ());
			Assert.Equal ("normal", selector.getCurrentItem ());
			selector.show (false);
			Assert.Empty (play.shown ());
		}
	}

	[Fact]
	public void tableSelectorLaysOutRowsAndReportsTheTappedButton ()
	{
		using (Play play = new Play ()) {
			UIToolkit toolkit = emptyLevel ();
			UIButton[] items = new UIButton[4];
			for (int i = 0; i < items.Length; i++) {
				items [i] = UIButton.create (toolkit, "item" + i + ".png", "item" + i + ".png", 0, 0);
			}
			TableSelector table = new TableSelector ();
			List<UIButton> clicked = new List<UIButton> ();
			table.OnItemClickEvent += delegate (UIButton b) { clicked.Add (b); };
			// Worked layout: item1 sits at x = 20 + width + 5, y = -30, and item2 starts row two
			// back at x = 20, one height plus 10 lower. So 10 separates rows, 5 separates columns,
			// and the 30 counts downward.
			table.create (2, 10, 5, 20, 30, items);
			Assert.Equal (-30, items [1].position.y);
			Assert.Equal (20 + items [0].width + 5, items [1].position.x);
			Assert.Equal (-30 - items [0].height - 10, items [2].position.y);
			Assert.Equal (20, items [2].position.x);
			play.run ("tap item3");
			Assert.Equal (new UIButton[] { items [3] }, clicked.ToArray ());
		}
	}
}
