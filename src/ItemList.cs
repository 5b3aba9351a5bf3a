/*
 * Runs a swipeable carousel of list items. Update records where the mouse or touch went down and
 * up, CalculateMove turns a long enough horizontal swipe into HorizontalSlide, and HorizontalSlide
 * steps currentOffset by one spacing within minOffset and maxOffset. FixedUpdate then eases the
 * parent panel toward that offset. Items come either from a prefab plus a data array, where a
 * small pool of templates gets new data as the user scrolls, or from a ready-made GameObject
 * array, where EnableItems shows only the current item and its neighbours. shownItem indexes the
 * data and shownTemplate indexes the pool, and HorizontalSlide moves them together.
 */
using UnityEngine;

public class ItemList : MonoBehaviour
{
    public GameObject parentPanel;
    public GameObject[] items;
    public float spacing;
    public bool vertical = false;
    public bool instantateOnStart = false;
	public float yOffset;
	public float xOffset;
    public float scrollSpeed = 5.0f;

    public int swipeThreshold = 100;
    public float movementSpeed = 10.0f;
    public int recycleCount = 3;
    public GameObject nextButton;
    public GameObject previousButton;
    public bool recycle = false;

    /// <summary>
    /// Target panel position along the scroll axis. Zero shows the first item, and showing item n
    /// needs -n*spacing.
    /// </summary>
    private float currentOffset;
    private float maxOffset;
    /// <summary>
    /// maxOffset is set to 0 and minOffset to -(count-1)*spacing. For example, 5 entries with
    /// spacing 300 give -1200.
    /// </summary>
    private float minOffset;
    public object[] listData;

    /// <summary>
    /// Screen positions of the last press and release, compared in CalculateMove.
    /// </summary>
    private Vector2 touchDown = new Vector2();
    private Vector2 touchUp = new Vector2();

    /// <summary>
    /// shownItem is the data index of the centred item. shownTemplate is the pool slot showing it
    /// and wraps around the pool.
    /// </summary>
    private int shownItem;
    private int shownTemplate;

    private void Start()
    {
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            touchDown = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        // Only a release triggers a move. The press just records where the gesture started.
        if (Input.GetMouseButtonUp(0))
        {
            touchUp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            CalculateMove();
        }

    }


    void FixedUpdate()
    {

        // Only the scroll axis takes currentOffset. The other components keep the panel's present
        // values.
        Vector3 newPos = new Vector3(currentOffset, parentPanel.transform.localPosition.y, parentPanel.transform.localPosition.z);
        if (vertical)
        {
            newPos = new Vector3(parentPanel.transform.localPosition.x, currentOffset, parentPanel.transform.localPosition.z);
        }
        // The panel covers a fixed fraction of the remaining gap each step, so it eases out. With
        // scrollSpeed 5 and a 0.02 s step, it moves 10% of the gap per step.
        parentPanel.transform.localPosition = Vector3.Lerp(parentPanel.transform.localPosition, newPos, scrollSpeed * Time.deltaTime);
    }


    /// <summary>
    /// Defaults to a full rebuild rather than a data refresh.
    /// </summary>
    public void Instantiate(GameObject itemTemplatePrefab, object[] dataItems)
    {
        Instantiate(itemTemplatePrefab, dataItems, false);
    }

    public void Instantiate(GameObject itemTemplatePrefab, object[] dataItems, bool refresh) 
    {

        Debug.Log("Instantiating ItemList");
        // A refresh keeps the pool and the scroll position. It swaps in the new data, recomputes
        // minOffset and reloads the two templates next to the shown one.
        if (refresh)
        {
            Debug.Log("REFRESH");
            listData = dataItems;
            minOffset = -(dataItems.Length - 1) * spacing;
            // Neighbour slots wrap around the pool. With 3 templates and shownTemplate 0, left is
            // 2 and right is 1.
            int  leftIndex = shownTemplate - 1;
            int rightIndex = shownTemplate + 1;
            if (leftIndex < 0)
            {
                leftIndex = items.Length - 1;
            }
            if (rightIndex == items.Length)
            {
                rightIndex = 0;
            }

            
            // A neighbour is filled only when its data index exists, so at either end of the list
            // that template is left untouched.
            if (shownItem - 1 > -1)
            {
				((IListItem)items[leftIndex].GetComponent(typeof(IListItem))).SetData(listData[shownItem - 1]);
            }

            if (shownItem + 1  < listData.Length)
            {
				((IListItem)items[rightIndex].GetComponent(typeof(IListItem))).SetData(listData[shownItem + 1]);
            }
        }
        else
        {
            
            
            Debug.Log("NO REFRESH: " + GameState.CurrentVehicle.key);
            // A full rebuild destroys every existing template and allocates a fresh pool of
            // recycleCount slots.
            foreach (GameObject item in items)
			{
				Debug.Log("Destroying template");
                Destroy(item);
			}
            items = new GameObject[recycleCount];
            listData = dataItems;
            // The array was just allocated, so this slot is null here and the creation loop runs.
            // With fewer entries than recycleCount, the trailing slots stay null, and later loops
            // skip them.
            if (items[0] == null)
            {
                for (int i = 0; i < recycleCount && i < dataItems.Length; i++)
                {
                    items[i] = (GameObject)GameObject.Instantiate(itemTemplatePrefab);
                    
                }
            }
            for (int i = 0; i < recycleCount && i<dataItems.Length; i++)
            {
				((IListItem)items[i].GetComponent(typeof(IListItem))).SetData(dataItems[i]);
            }

            float offset = 0.0f;

            // Lays the templates out along the axis. With spacing 300 they sit at 0, 300 and 600,
            // and the cross axis is fixed by yOffset or xOffset.
            for (int i = 0;i< items.Length;i ++) 			
		    {
                if (items[i] == null)
                {
                    Debug.Log("ITEM NULL");
                    continue;
                }
			    GameObject item = items[i];
                // Setting transform.parent keeps the world position, so the local position and
                // scale are set right after to place the item in panel space.
                item.transform.parent = parentPanel.transform;			
			    Vector3 newPos = new Vector3(offset, yOffset, 0);
			    if(vertical)
			    {
				    newPos = new Vector3(xOffset, offset, 0);
			    }
                item.transform.localPosition = newPos;
                item.transform.localScale = new Vector3(1, 1, 1);
            
                offset += spacing;
            }


            // Resets to the first item at offset 0.
            maxOffset = 0;
            minOffset = -(dataItems.Length - 1) * spacing;
            currentOffset = 0;
            shownItem = 0;
            shownTemplate = 0;
        }
        // Tells the centred template it is the active one. This runs after both branches.
        if (items[shownTemplate] != null)
        {
            ((IListItem)items[shownTemplate].GetComponent(typeof(IListItem))).IsActive();
        }

        // The next button hides at minOffset (last item) and the previous button hides at
        // maxOffset (first item).
        if (nextButton != null)
        {
            nextButton.SetActive(!(currentOffset == minOffset));
        }
        if (previousButton != null)
        {
            previousButton.SetActive(!(currentOffset == maxOffset));
        }
    }

	/// <summary>
	/// Non-recycling overload. It hides the objects of the previous set and adopts the given array
	/// as one object per entry. It lays each object out along the axis, then shows only the first
	/// item and its neighbour.
	/// </summary>
	public void Instantiate(GameObject[] items) 
	{
		
		Debug.Log("Instantiating ItemList");
	    if (this.items != null)
	    {
	        for (int i = 0; i < this.items.Length; i++)
	        {
                // Old items are deactivated, not destroyed, so the caller still owns them.
                this.items[i].SetActive(false);
	        }
	    }

	    this.items = items;

		float offset = 0.0f;

		foreach (GameObject item in items) 			
		{
			item.transform.parent = parentPanel.transform;			
			Vector3 newPos = new Vector3(offset, yOffset, 0);
			if(vertical)
			{
				newPos = new Vector3(xOffset, offset, 0);
			}
			item.transform.localPosition = newPos;
			item.transform.localScale = new Vector3(1, 1, 1);
			offset += spacing;
		}
        maxOffset = 0;
        minOffset = -(items.Length - 1) * spacing;
        currentOffset = 0;
        shownItem = 0;

        EnableItems();
		
	}

    /// <summary>
    /// Steps forward one item at a time with SlideLeft until shownItem matches. The loop is capped
    /// at 1000 iterations.
    /// </summary>
    public void ShowItem(int itemIndex)
    {
        for (int i = 0; shownItem != itemIndex && i < 1000; i++)
        {
            SlideLeft();
        }
    }

    /// <summary>
    /// right=true adds spacing, which moves toward earlier items and decrements shownItem. false
    /// moves toward later items. A step outside the bounds is ignored: with spacing 300 and
    /// currentOffset 0, a right step would reach 300 and is rejected.
    /// </summary>
    void HorizontalSlide(bool right)
    {
        float offsetToMove = currentOffset + spacing;
        if (!right)
        {
            offsetToMove = currentOffset - spacing;
        }
        if (offsetToMove >= minOffset)
        {
            if (offsetToMove <= maxOffset)
            {
                if (nextButton != null)
                {
                    nextButton.SetActive(!(offsetToMove == minOffset));
                }
                if (previousButton != null)
                {
                    previousButton.SetActive(!(offsetToMove == maxOffset));
                }
                currentOffset = offsetToMove;
                // The template index wraps with the data index. With a pool of 3 at slot 0, a
                // right step moves to slot 2.
                if (right)
                {
                    shownItem--;
                    if (shownTemplate == 0)
                    {
                        shownTemplate = items.Length - 1;
                    }
                    else
                    {
                        shownTemplate--;
                    }
                }
                else
                {
                    shownItem++;
                    if (shownTemplate == items.Length - 1)
                    {
                        shownTemplate = 0;
                    }
                    else
                    {
                        shownTemplate++;
                    }
                }

                // With recycling, the two neighbours of the new shown template are moved to just
                // beyond it, at (shownItem±1)*spacing. This matches the layout, where item n sits
                // at n*spacing.
                if (recycle)
                {
                    int leftIndex = shownTemplate - 1;
                    int rightIndex = shownTemplate + 1;
                    if (leftIndex < 0)
                    {
                        leftIndex = items.Length - 1;
                    }
                    if (rightIndex == items.Length)
                    {
                        rightIndex = 0;
                    }

                    Vector3 leftPosition = new Vector3((shownItem-1) * spacing, yOffset, 0);
                    Vector3 rightPosition = new Vector3((shownItem + 1) * spacing, yOffset, 0);
					
                    if(items[leftIndex] == null)
                    {
                        Debug.Log("LEFT IS NULL");
                    }
                    else
                    {
                        items[leftIndex].transform.localPosition = leftPosition;
                    }
                    if (items[rightIndex] != null)
                    {
                        items[rightIndex].transform.localPosition = rightPosition;
                    }
					((IListItem)items[shownTemplate].GetComponent(typeof(IListItem))).SetData(listData[shownItem]);
					// The neighbour moved ahead of the scroll takes its item's data.
					if (right && shownItem > 0)
					{
						((IListItem)items[leftIndex].GetComponent(typeof(IListItem))).SetData(listData[shownItem - 1]);
					}
					else if (!right && shownItem + 1 < listData.Length)
					{
						((IListItem)items[rightIndex].GetComponent(typeof(IListItem))).SetData(listData[shownItem + 1]);
					}

					((IListItem)items[shownTemplate].GetComponent(typeof(IListItem))).IsActive();
                    // Returns early, so recycled templates are never passed to EnableItems.
                    return;
                }

            }
        }
        // Reached after a non-recycling move, or after any step rejected at the bounds.
        if (!recycle)
        {
            EnableItems();
        }
    }

    /// <summary>
    /// Activates only the objects at shownItem and its two neighbours. For example, shownItem 4
    /// leaves objects 3, 4 and 5 active. It indexes items by data position, so it relies on one
    /// object per entry.
    /// </summary>
    public void EnableItems()
    {
        for (int j = 0; j < items.Length; j++)
        {
            if (j == shownItem || j == shownItem - 1 || j == shownItem + 1)
            {
                items[j].SetActive(true);
            }
            else
            {
                items[j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// SlideRight and SlideLeft are public entry points, for example for the next and previous
    /// buttons.
    /// </summary>
    public void SlideRight()
    {
        HorizontalSlide(true);
    }

    public void SlideLeft()
    {
        HorizontalSlide(false);
    }

    /// <summary>
    /// diff is down minus up. Only mostly-horizontal swipes longer than swipeThreshold pixels
    /// count. A press at x=500 released at x=350 gives diff.x 150, which exceeds 100 and calls
    /// HorizontalSlide(false) to advance.
    /// </summary>
    void CalculateMove()
    {
        Vector2 diff = (touchDown - touchUp);

        if (Mathf.Abs(diff.x) > Mathf.Abs(diff.y))
        {
            if (Mathf.Abs(diff.x) > swipeThreshold)
            {
                if (diff.x < 0)
                {
                    HorizontalSlide(true);
                }

                if (diff.x > 0)
                {
                    HorizontalSlide(false);
                }
            }
        }
    }
}
