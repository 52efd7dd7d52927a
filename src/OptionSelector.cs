/**
 * 
 * Next/Prev Option selector
 * 
 */

using UnityEngine;

public class OptionSelector{
	
	public UIToolkit imgToolkit;
	public UIToolkit textToolkit;
	
	public string[] items {get;set;}
	public int currentItemIndex {get;set;}
	
	UIButton left;
	UIButton right;
	UITextInstance label;
	
	/// <summary>
	/// items and both toolkits must be set before this runs; the label starts with items[0],
	/// whatever currentItemIndex is.
	/// </summary>
	public void Init(){
		UIText fnt = new UIText( textToolkit, "proto/proto", "proto.tga" );
		
		left = UIButton.create( imgToolkit, "left.png", "left.png", 0, 0 );
		left.onTouchUpInside += OnLeftClicked;
		
		right = UIButton.create( imgToolkit, "right.png", "right.png", 500, 0 );
		right.onTouchUpInside += OnRightClicked;
		
		label = fnt.addTextInstance( items[0], 250, 0 );
	}
	
	public void show(bool status){
		left.hidden = !status;
		right.hidden = !status;
		label.hidden = !status;
	}
	
	private void OnRightClicked( UIButton btn ){
		// Wraps from the last item to the first: with 3 items, index 2 goes to 0.
		currentItemIndex = (currentItemIndex+1) % items.Length;
		label.text = items[ currentItemIndex ];
	}
	
	private void OnLeftClicked( UIButton btn ){
		currentItemIndex -= 1;
		// Stepping left from 0 gives -1, which wraps to the last item: with 3 items, index 0 goes
		// to 2.
		currentItemIndex = currentItemIndex != -1 ? currentItemIndex : items.Length-1;
		currentItemIndex %= items.Length;
		label.text = items[ currentItemIndex ];
	}
	
	public string getCurrentItem(){
		return items[currentItemIndex];
	}
	
}
