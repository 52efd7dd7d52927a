/*
 * Lays UIButtons out as a grid of horizontal rows and re-raises each button's touch-up as a single
 * OnItemClickEvent carrying the clicked button. Each item in the laid-out rows is subscribed to
 * OnButtonClicked.
 */
using UnityEngine;

public class TableSelector  {
	private UIHorizontalLayout[] row;
	public delegate void ItemClickHandler (UIButton btn);
	
	public event ItemClickHandler OnItemClickEvent;
	
	public void create(int rows, float verticalSpacing, int horizontalSpacing, float x, float y, UIButton[] items){
		float rowHeight = 0;
		
		// Integer division: 7 items in 2 rows gives 3 per row, and the seventh is never placed.
		int itemsPerRow = items.Length / rows;
		
		UIHorizontalLayout[] row = new UIHorizontalLayout[rows];
		for (int i=0;i < row.Length; i++){
			row [i] = new UIHorizontalLayout (horizontalSpacing);
			row[i].position = new Vector3 (x, -y-(rowHeight+verticalSpacing) *i,0);
			
			for (int j=0;j < itemsPerRow; j++){
				Debug.Log ("dealing with item: "+ (i*itemsPerRow+j));
				items[i*itemsPerRow+j].onTouchUpInside += OnButtonClicked;				
				row[i].addChild(items[i*itemsPerRow+j]);

				rowHeight = items[i*itemsPerRow+j].height;
			}
				
		}
		
	}

	public void addItem (UIButton item){
		
	}
	
	private void OnButtonClicked (UIButton btn){
		
		if (OnItemClickEvent != null) OnItemClickEvent(btn);
	}
}
