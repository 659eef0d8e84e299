/*
 * A generic sliding bar of item buttons that subclasses fill by overriding GetItems.
 * InitializeBase creates buttonCount+2 buttons. With touch or mouse input, item i goes to button
 * i; with other input, buttons 1 to buttonCount hold the items and the two spare end buttons
 * mirror the last and first items so the row can wrap. ToggleQuickMenu flips open and then fetches
 * items through UpdateQuickMenu or resets the bar. D-pad steps move currentSelection and spring
 * the panel toward it; after a short delay the items rotate one place across the buttons and the
 * view snaps back to the centre, and isSlidingQuickMenu blocks input meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class QuickMenu<T> : UIObject where T : QuickButton
{
	[SerializeField]
	private GameObject quickButtonPrefab;

	[SerializeField]
	protected float objectPanelSize=135f;

	/// <summary>
	/// Number of item slots; two more buttons are created for the wrap-around ends.
	/// </summary>
	protected int buttonCount=15;

	protected List<Item> items=new List<Item>();

	protected Vector3 buttonOffset=new Vector3(0f, 0f,-10f);

	protected float objectCameraSize;

	protected List<T> buttons=new List<T>();

	protected Vector4 baseClipRegion;

	protected Vector3 itemPanelPosition=Vector3.zero;

	/// <summary>
	/// Width of the bar in buttons; subclasses set it before InitializeBase.
	/// </summary>
	protected float buttonsVisible;

	/// <summary>
	/// How many button widths the bar currently shows; UpdateQuickMenuButtons computes it.
	/// </summary>
	protected float itemsVisible;

	protected float buttonWidth;

	protected float buttonCollider;

	protected float barWidth;

	protected float maxBarWidth;

	/// <summary>
	/// True during the delay after a slide; d-pad input is dropped while it is set.
	/// </summary>
	protected bool isSlidingQuickMenu=false;

	/// <summary>
	/// Index into buttons that the panel centres on during d-pad navigation.
	/// </summary>
	private int currentSelection=0;

	protected bool open;

	/// <summary>
	/// While true, ToggleQuickMenu does nothing.
	/// </summary>
	protected bool ignoreOpen;

	protected UIGrid itemGrid;

	protected UIPanel itemPanel;

	protected Camera itemCamera;

	protected UIScrollView panelScrollView;

	protected Rect cameraRect;

	public bool Open
	{
		get
		{
			return this.open;
		}
	}
	
	public bool IgnoreOpen
	{
		get
		{
			return this.ignoreOpen;
		}
		set
		{
			this.ignoreOpen=value;
		}
	}

	protected T CurrentlySelectedButton
	{
		get
		{
			return this.buttons[this.items.Count];
		}
	}

	/// <summary>
	/// Needs the Bar transform cached before it is called. All buttons start disabled. maxBarWidth
	/// is buttonWidth*(buttonsVisible+0.5), so 8 visible buttons give 8.5 button widths.
	/// </summary>
	public override void InitializeBase()
	{
		base.InitializeBase();

		this.cachedTransforms.Add("Items", this.cachedTransforms["Bar"].FindChild("Items"));
		this.cachedTransforms.Add("Camera", this.cachedTransforms["Items"].FindChild("DragCamera"));
		this.cachedTransforms.Add("Grid", this.cachedTransforms["Items"].FindChild("ItemsPanel/Grid"));
		
		this.itemGrid=this.cachedTransforms["Grid"].GetComponent<UIGrid>();
		this.itemPanel=this.cachedTransforms["Items"].FindChild("ItemsPanel").GetComponent<UIPanel>();
		this.itemPanelPosition=this.itemPanel.cachedTransform.localPosition;
		this.panelScrollView=this.itemPanel.cachedTransform.GetComponent<UIScrollView>();
		this.itemCamera=this.cachedTransforms["Camera"].GetComponent<Camera>();
		
		this.InitializeObjects<T>(this.buttons, this.buttonCount+2, this.quickButtonPrefab, this.cachedTransforms["Grid"], this.buttonOffset);
		
		this.buttons.ForEach(delegate(T b)
		{
			b.Disable();
		});

		this.baseClipRegion=this.itemPanel.baseClipRegion;

		this.buttonWidth=this.buttons[0].GetComponent<BoxCollider>().size.x;
		this.buttonCollider=this.buttons[0].transform.FindChild("Collision").GetComponent<UISprite>().width;
		this.maxBarWidth=this.buttonWidth*(this.buttonsVisible+0.5f);
		
		this.cameraRect=this.itemCamera.rect;

		this.UpdateDragCamera();

		if (this.IsTouchOrMouseInteractionAllowed())
		{
			this.UpdateQuickMenu();
		}
	}

	/// <summary>
	/// Opens the menu and closes it again 0.1 seconds later, so it passes through both states at
	/// startup; with ignoreOpen set, both toggles are skipped.
	/// </summary>
	private IEnumerator Start()
	{
		ToggleQuickMenu();
		yield return new WaitForSeconds(0.1f);

		ToggleQuickMenu();
	}

	/// <summary>
	/// The clip width becomes buttonsVisible panel sizes, for example 135*8 = 1080.
	/// objectCameraSize is the camera width for a single item, which UpdateQuickMenuButtons later
	/// multiplies by itemsVisible.
	/// </summary>
	public override void UpdateDragCamera()
	{
		this.itemPanel.baseClipRegion=new Vector4(this.baseClipRegion.x, this.baseClipRegion.y, this.objectPanelSize*this.buttonsVisible, this.baseClipRegion.w);
		this.objectCameraSize=this.cameraRect.width;
		this.objectCameraSize/=Manager<MenuManager>.Instance.ResolutionFactor;
		
		if (this.open)
		{
			this.UpdateQuickMenu(true);
		}
	}

	public void OnQuickMenuButtonClicked()
	{
		if (this.IsTouchOrMouseInteractionAllowed())
		{
			this.panelScrollView.enabled=true;
			ToggleQuickMenu();
		}
	}

	/// <summary>
	/// Closing resets the bar. Opening fetches items, and that can toggle again to close the menu
	/// when nothing is available.
	/// </summary>
	public virtual void ToggleQuickMenu()
	{
		if (this.ignoreOpen)
		{
			return;
		}
		
		this.open=!this.open;
		this.cachedTransforms["ExpandIcon"].gameObject.SetActive(!this.open);
		this.cachedTransforms["CloseIcon"].gameObject.SetActive(this.open);
		
		this.UpdateScale();
		
		// Ignores any "button" sound for one frame, so only the open or close sound below plays.
		Manager<AudioManager>.Instance.IgnoreAudioByOneFrame(new string[]
		{
			"button"
		});
		Manager<AudioManager>.Instance.Play(this.open?"quick-menu-uitschuiven":"quick-menu-inschuiven", false, 0f, false);
		
		if (!this.open)
		{
			this.ResetQuickMenu();
		}
		else
		{
			this.UpdateQuickMenu();
		}
	}

	protected virtual void UpdateScale()
	{
	}

	/// <summary>
	/// A count of 0 with an empty list toggles the menu closed; a count of 0 with items still
	/// listed leaves the bar as it is.
	/// </summary>
	public virtual void UpdateQuickMenu(bool forceUpdate = false)
	{
		if (this.GetItems(null)>0)
		{
			this.UpdateQuickMenuButtons(forceUpdate);
		}
		else
		{
			if (this.items.IsEmpty<Item>())
			{
				this.ToggleQuickMenu();
			}
		}
	}

	public virtual void ResetQuickMenu()
	{
		this.cachedTransforms["Bar"].localPosition=Vector3.zero;
		this.cachedTransforms["Items"].gameObject.SetActive(false);
		
		this.buttons.ForEach(delegate(T b)
		{
			b.Disable();
		});
	}

	protected virtual void CloseQuickMenu()
	{
	}

	protected virtual void OnCancelClicked()
	{
		if (this.open)
		{
			this.ToggleQuickMenu();
		}
	}

	protected void ScrollToPosition(Vector3 position, float strength)
	{
		SpringPanel.Begin(this.itemPanel.gameObject, position, strength);
	}
	
	protected void SnapToPosition(Vector3 position)
	{
		SpringPanel.Immediate(this.itemPanel.gameObject, position);
	}

	/// <summary>
	/// Returns the negated panel-local position of the selected button, the offset that brings it
	/// to the centre. For 6 or 7 items it uses the button one before; for 2, 4 or 6 items it takes
	/// the midpoint with the next button, so the view centres between two buttons.
	/// </summary>
	protected Vector3 GetPositionOfSelectedButton()
	{
		var offsetValue = 0;
		if (items.Count == 6 || items.Count == 7){ offsetValue = -1; }
		Vector3 rawPosition = buttons[currentSelection + offsetValue].transform.position;
		if (items.Count == 6 || items.Count == 4 || items.Count == 2)
		{
			rawPosition = (rawPosition + buttons[currentSelection + offsetValue + 1].transform.position)/2f;
		}
		Vector3 scrollPosition = itemPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(rawPosition);
		
		return -scrollPosition;
	}

	private void CenterSelectionAndUpdateItems(int dir)
	{
		StartCoroutine(CenterSelectionAndUpdateItemsCoroutine(dir));
	}

	protected virtual void OpenQuickMenu()
	{
		this.ToggleQuickMenu();
	}

	public void CloseQuickInventory()
	{
		OnCancelClicked();
	}

	/// <summary>
	/// Ignored mid-slide. When the menu is closed, it opens and jumps straight to the centre index,
	/// and the slide runs only with more than one item.
	/// </summary>
	protected void UpdateEquipmentUsigDpad(int direction)
	{
		if (isSlidingQuickMenu){ return; }

		panelScrollView.enabled = false;
		if (!open)
		{
			OpenQuickMenu();
			
			var offsetValue = 1;
			if (items.Count == 2 || items.Count == 4){ offsetValue = 0; }
			else if (items.Count == 7 ||  items.Count == 9){ offsetValue = 2; }
			// The centre index is items/2 + 1, with +0 for 2 or 4 items and +2 for 7 or 9 items.
			// With 5 items that is 2+1 = 3, and with 4 items it is 2+0 = 2.
			this.currentSelection = (items.Count/2) + (offsetValue);
			
			this.SnapToPosition(GetPositionOfSelectedButton());
		}

		if (this.items.Count > 1)
		{
			this.SlideQuickMenuInDirection (direction);
		}
	}

	/// <summary>
	/// Moves the selection and springs the panel toward it at strength 24; the rotation and
	/// re-centring follow after the delay.
	/// </summary>
	protected void SlideQuickMenuInDirection(int direction)
	{
		this.SetSelectedButtonIndex(direction);
		this.ScrollToPosition(GetPositionOfSelectedButton(), 24f);
		StartCoroutine(WaitForMenuToFinishMoving(direction));
	}

	protected IEnumerator WaitForMenuToFinishMoving(int direction)
	{
		isSlidingQuickMenu = true;
		yield return new WaitForSeconds(0.1f);
		CenterSelectionAndUpdateItems(direction);
		yield return new WaitForSeconds(0.02f);
		isSlidingQuickMenu = false;
	}

	/// <summary>
	/// Resets to the centre index and jumps there at strength 1000, then waits a frame before
	/// rotating the items by dir with wrap-around. With 3 items and dir 1, slots 1 to 3 holding A,
	/// B, C become B, C, A.
	/// </summary>
	private IEnumerator CenterSelectionAndUpdateItemsCoroutine(int dir)
	{
		var offsetValue = 1;
		if (this.items.Count == 2 || this.items.Count == 4){ offsetValue = 0; }
		else if (items.Count == 7 ||  items.Count == 9){ offsetValue = 2; }
		this.currentSelection = (items.Count/2) + (offsetValue);
		this.ScrollToPosition(GetPositionOfSelectedButton(), 1000f);

		yield return null;

		Item[] tempItems = new Item[items.Count];
		for (int j = 0, i = 0; i < this.items.Count; j++, i++)
		{
			tempItems[j] = this.buttons[i + 1].Item;
		}
		
		for (int i = 0; i < this.items.Count; i++)
		{
			int nextIndex = i + dir;
			if (nextIndex >= this.items.Count)
			{
				nextIndex = 0;
			}
			else if (nextIndex < 0)
			{
				nextIndex = this.items.Count - 1;
			}
			
			this.buttons[i + 1].UpdateButton(tempItems[nextIndex]);
			
		}

		// Button 0 mirrors the last slot and button buttonCount+1 mirrors the first; with 2 items,
		// button 3 also repeats slot 1.
		T newestButton = this.buttons[0];
		newestButton.UpdateButton(this.buttons[this.items.Count].Item);
		
		T oldestButton = this.buttons[this.buttonCount + 1];
		oldestButton.UpdateButton(this.buttons[1].Item);
		
		if (this.items.Count == 2)
		{
			
			T newestButton2 = this.buttons[3];
			newestButton2.UpdateButton(this.buttons[1].Item);
			
		}
	}

	/// <summary>
	/// Wraps over items.Count+2 positions: with 3 items, index 4 and dir +1, (5+5)%5 = 0.
	/// </summary>
	protected void SetSelectedButtonIndex(int dir)
	{
		var listLength = items.Count + 2;
		this.currentSelection = ((this.currentSelection + dir) + listLength) % listLength;
	}

	/// <summary>
	/// Under touch or mouse input, button i gets item i or null, and itemsVisible is the item count
	/// capped at buttonsVisible once the count exceeds buttonsVisible-0.5. Otherwise the items fill
	/// buttons 1 to buttonCount, and itemsVisible is the count minus one, capped at buttonsVisible.
	/// With buttonsVisible 8: touch with 10 items gives 8, and d-pad with 5 items gives 4.
	/// </summary>
	protected virtual void UpdateQuickMenuButtons(bool forceUpdate = false)
	{
		if (this.IsTouchOrMouseInteractionAllowed())
		{
			this.buttons.ForEach(delegate(T b)
				{
					b.UpdateButton((items.Count>buttons.IndexOf(b)?this.items[buttons.IndexOf(b)]:null));
				});
			itemsVisible=this.items.Count>(this.buttonsVisible-0.5f)?this.buttonsVisible:(float)this.items.Count;
		}
		else
		{
			for (int i=1; i<=this.buttonCount; i++)
			{
				int itemIndex=i-1;
				this.buttons[i].UpdateButton((this.items.Count>itemIndex)?this.items[itemIndex]:null);
			}
			itemsVisible=this.items.Count>this.buttonsVisible?this.buttonsVisible:(float)this.items.Count-1f;
		}

		// The bar, clip and camera widths all scale with itemsVisible.
		this.barWidth=this.buttonWidth*this.itemsVisible;
		
		this.itemPanel.baseClipRegion=new Vector4(this.itemPanel.baseClipRegion.x, this.itemPanel.baseClipRegion.y, this.objectPanelSize*this.itemsVisible, this.itemPanel.baseClipRegion.w);
		this.itemCamera.rect=new Rect(this.itemCamera.rect.x, this.itemCamera.rect.y, this.objectCameraSize*this.itemsVisible, this.itemCamera.rect.height);
		
		this.cachedTransforms["Items"].gameObject.SetActive(true);
		
		// Resetting the panel position and clip offset starts the bar unscrolled.
		this.itemPanel.cachedTransform.localPosition=this.itemPanelPosition;
		this.itemPanel.clipOffset=Vector2.zero;

		// The end buttons mirror the last and first items for wrapping; with 2 items, button 3
		// repeats the first item.
		if (!this.IsTouchOrMouseInteractionAllowed())
		{
			this.buttons[0].UpdateButton(this.items[this.items.Count-1]);
			this.buttons[this.buttonCount+1].UpdateButton(this.items[0]);
			if (this.items.Count==2)
			{
				this.buttons[3].UpdateButton(this.items[0]);
			}
		}
		
		this.itemGrid.Reposition();
	}
	
	/// <summary>
	/// The base returns 0, so without an override UpdateQuickMenu never fills the buttons and
	/// closes the menu on an empty list.
	/// </summary>
	protected virtual int GetItems(Item suggestedItem = null)
	{
		return 0;
	}
}
