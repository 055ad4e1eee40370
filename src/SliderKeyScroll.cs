/*
 * Shows a long list of KeyItems in a ScrollRect while creating only enough slot rows to fill the
 * view, plus one. Each row is paired with a key object parented under KeyParent, and rows are
 * bound to new data indexes as the view scrolls. The content is sized to ElementSize times the
 * item count. A spacer LayoutElement, added to the content before any row, grows to fill the space
 * of the items scrolled past. ScrollMoved is hooked to the ScrollRect's value change: it counts
 * the items scrolled past and then rebuilds the rows, moves one row from end to end, or rebinds
 * all of them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using WelbeVel.UI;
using WelbeVel.UI.SK;

[RequireComponent(typeof(ScrollRect))]
public class SliderKeyScroll : MonoBehaviour
{
    /// <summary>
    /// Length of one row along the scroll axis. Init divides the view length by it, so it must be
    /// above zero.
    /// </summary>
    public float ElementSize;

    public UISlotSlider SlotPrefab;
    public UIKeySlider KeyPrefab;
    public Transform KeyParent;

    ScrollRect sr;
    LayoutElement _spacer;
    /// <summary>
    /// OnDisable resets this, so the next OnEnable registers the listener again and rebinds the
    /// data.
    /// </summary>
    bool initialized;
    float scrollAreaSize;
    int requiredElementsInList;

    [SerializeField]
    protected List<KeyItem> _scrollListData = new List<KeyItem>();
    List<UISlotSlider> _activeElements = new List<UISlotSlider>();
    List<UIKeySlider> _activeKeys = new List<UIKeySlider>();


    enum RepurposeMethod { TopGoesToBottom, BottomGoesToTop }
    /// <summary>
    /// Holds the culled count from the last ScrollMoved. It starts at -1, so the first call always
    /// counts as a change.
    /// </summary>
    int _lastCulledAbove = -1;
    protected int _totalNumElements { get { return _scrollListData.Count; } }

    /// <summary>
    /// -1 means Init has not measured the view yet. ScrollMoved and RefreshElements measure on
    /// first use only, so a later change to the view size is not picked up.
    /// </summary>
    protected int numElementsVisibleInScrollArea = -1;
    protected ScrollRect _scrollRect
    {
        get
        {
            // Lets code reach the ScrollRect before OnEnable. Initialize sets sr through the
            // setter first, so the getter does not call Initialize again.
            if (sr == null) { Initialize(); }
            return sr;
        }
        set
        {
            sr = value;
        }
    }

    public List<UISlotSlider> ActiveElements { get { return _activeElements; } }

    public virtual void OnEnable()
    {
        Initialize();
    }

    public virtual void Initialize()
    {
        if (initialized) { return; }

        _scrollRect = GetComponent<ScrollRect>();
        if (_spacer == null)
        {
            _spacer = SpawnSpacer();
        }

        // The listener is added on each Initialize after OnDisable removed it, which keeps one
        // registration per enable.
        _scrollRect.onValueChanged.AddListener(ScrollMoved);
        UpdateElements(_scrollListData);
        initialized = true;
    }

    public void UpdateElements(List<KeyItem> newList)
    {
        _scrollListData = newList;
        // Rows are rebuilt only for a non-empty list. ScrollMoved still runs, so the content size
        // and spacer follow the new count, down to zero for an empty list.
        if(newList.Count>0)
        RefreshElements();
        ScrollMoved(Vector2.zero);
    }

    void OnDisable()
    {
        _scrollRect.onValueChanged.RemoveListener(ScrollMoved);
        initialized = false;
    }

    void Init()
    {
        scrollAreaSize = _scrollRect.vertical ? ((RectTransform)_scrollRect.transform).rect.height : ((RectTransform)_scrollRect.transform).rect.width;
        // Rounded up so a partly visible row still counts. A 350-unit view with 100-unit rows
        // gives 4 visible rows and 5 required rows.
        numElementsVisibleInScrollArea = Mathf.CeilToInt(scrollAreaSize / ElementSize);
       
        Debug.Log(numElementsVisibleInScrollArea + " because: " + scrollAreaSize + "/" + ElementSize);

        requiredElementsInList = numElementsVisibleInScrollArea + 1;
    }

    public virtual void ScrollMoved(Vector2 delta)
    {
       

        AdjustContentSize(ElementSize * _totalNumElements);

        if (numElementsVisibleInScrollArea == -1) { Init(); }

        // Multiplies the scroll fraction by the number of items that can be scrolled past, then
        // clamps the result between 0 and the count minus visible minus one. With 20 items, 4
        // visible and the view halfway down, floor(0.5 × 16) gives 8, which is inside the range 0
        // to 15.
        int numElementsCulledAbove = Mathf.Clamp(Mathf.FloorToInt(GetScrollRectNormalizedPosition() * (_totalNumElements - numElementsVisibleInScrollArea)),
            0, Mathf.Clamp((_totalNumElements - (numElementsVisibleInScrollArea + 1)), 0, int.MaxValue));

        AdjustSpacer(numElementsCulledAbove * ElementSize);

        // A rebuild or move is needed when the row count is wrong or the first uncovered item has
        // changed.
        bool cullChanged = _activeElements.Count != requiredElementsInList || _lastCulledAbove != numElementsCulledAbove;

        if (cullChanged)
        {
            if (_activeElements.Count != requiredElementsInList)
            {
                // With fewer items than required rows, nothing is rebuilt here. RefreshElements
                // builds the shorter set of rows instead.
                if(_scrollListData.Count >= requiredElementsInList)
                InitializeElements(requiredElementsInList, numElementsCulledAbove);
            }
            else
            {
                // Moves only one row per call. A jump of several items is corrected by the rebind
                // check below.
                RepurposeMethod repurposeMethod = numElementsCulledAbove > _lastCulledAbove ? RepurposeMethod.TopGoesToBottom : RepurposeMethod.BottomGoesToTop;
                RepurposeElement(repurposeMethod, numElementsCulledAbove);
            }
            OnRefresh();

        }

        if (_activeElements.Count > 0)
        {
            int topElementIndex = _activeElements[_activeElements.Count - 1].GetIndex();
            // If the first row is not at the first uncovered item, or the last row does not follow
            // on from it, every row is bound again in order.
            if (_activeElements[0].GetIndex() != numElementsCulledAbove || topElementIndex != numElementsCulledAbove + _activeElements.Count - 1)
            {
                for (int i = 0; i < _activeElements.Count; i++)
                {
                    int index = i + numElementsCulledAbove;
                    _activeElements[i].Setup(index, _scrollListData , ElementSize);
                }

                OnRefresh();
            }
        }

        _lastCulledAbove = numElementsCulledAbove;
    }

    public void RefreshElements()
    {
        if (numElementsVisibleInScrollArea == -1) { Init(); }

        int numElementsCulledAbove = Mathf.Clamp(Mathf.FloorToInt(GetScrollRectNormalizedPosition() * (_totalNumElements - numElementsVisibleInScrollArea)),
          0, Mathf.Clamp((_totalNumElements - (numElementsVisibleInScrollArea + 1)), 0, int.MaxValue));

        // Caps the row count at the item count, so 3 items in a view that needs 5 rows make only 3
        // rows.
        int newKeysCount = Mathf.Min(numElementsVisibleInScrollArea + 1, _totalNumElements);
        InitializeElements(newKeysCount, numElementsCulledAbove);
       
    }

    /// <summary>
    /// Called after rows are rebuilt, moved or rebound. It is virtual so a subclass can react.
    /// </summary>
    public virtual void OnRefresh()
    {
       
        int keysCount = _activeKeys.Count;

        for (int i = 0  ; i < keysCount ; i++)
        {
        }
    }

    /// <summary>
    /// Passed to each new row through SetCallback. It does nothing unless a subclass overrides it.
    /// </summary>
    public virtual void OnSelected(UISlotSlider obj)
    {
    }

    void AdjustContentSize(float size)
    {
        // sizeDelta is a struct property, so it is copied, changed on the scroll axis only, and
        // written back.
        Vector2 sizeDelta = _scrollRect.content.sizeDelta;
        if (_scrollRect.vertical)
        {
            sizeDelta.y = size;
        }
        else
        {
            sizeDelta.x = size;
        }

        _scrollRect.content.sizeDelta = sizeDelta;
    }

    void AdjustSpacer(float size)
    {
        if (_scrollRect.vertical)
        {
            _spacer.minHeight = size;
        }
        else
        {
            _spacer.minWidth = size;
        }
    }

    float GetScrollRectNormalizedPosition()
    {
        // The vertical position is flipped because a ScrollRect uses 1 for the top, so 0 here
        // always means the start of the list.
        return Mathf.Clamp01(_scrollRect.vertical ? 1.0f - _scrollRect.verticalNormalizedPosition : _scrollRect.horizontalNormalizedPosition);
    }

    LayoutElement SpawnSpacer()
    {
        // Starts at 100 units. AdjustSpacer resets it on the first ScrollMoved.
        LayoutElement spacer = new GameObject("Spacer").AddComponent<LayoutElement>();

        if (_scrollRect.vertical)
        {
            spacer.minHeight = 100f;
        }
        else
        {
            spacer.minWidth = 100f;
        }

        // Parented before any row is created, so it comes first among the content's children.
        spacer.transform.SetParent(_scrollRect.content.transform, false);
        return spacer;
    }

    protected void InitializeElements(int requiredElementsInList, int numElementsCulledAbove)
    {
        // A different row count destroys every row and key and creates new ones. An equal count
        // only binds the existing rows to new indexes.
        if (_activeElements.Count != requiredElementsInList)
        {
           

            for (int i = 0; i < _activeElements.Count; i++)
            {
                Destroy(_activeElements[i].gameObject);
                // _activeKeys pairs with _activeElements by position, so both lists are destroyed
                // and cleared together.
                Destroy(_activeKeys[i].gameObject);
            }
            _activeElements.Clear();
            _activeKeys.Clear();

            // The loop also stops at the end of the data, even when more rows were asked for.
            for (int i = 0; i < requiredElementsInList && i + numElementsCulledAbove < _totalNumElements; i++)
            {
                if (i >= _activeElements.Count)
                {
                    var element = GameObject.Instantiate(SlotPrefab);
                    element.transform.SetParent(_scrollRect.content.transform, false);

                    var key = Instantiate(KeyPrefab);
                    key.transform.SetParent(KeyParent, false);

                    // Each key gets the data item at its row's index and a link to its slot.
                    key.keyItem = _scrollListData[i + numElementsCulledAbove];

                    key.CurSlot = element;

                    Debug.Log("No item has been added.");
                    element.InitialSetup(i + numElementsCulledAbove, _scrollListData, key, ElementSize, _scrollRect);
                    element.SetCallback(OnSelected);

                    _activeElements.Add(element);

                    _activeKeys.Add(key);
                   
                    
                }
            }
        }
        else
        {
            for (int i = 0; i < requiredElementsInList && i + numElementsCulledAbove < _totalNumElements; i++)
            {
                _activeElements[i].Setup(i + numElementsCulledAbove , _scrollListData , ElementSize);
            }
        }
    }

    void RepurposeElement(RepurposeMethod repurposeMethod, int numElementsCulledAbove)
    {
        switch (repurposeMethod)
        {
            case RepurposeMethod.TopGoesToBottom:
                var elementTop = _activeElements[0];
                _activeElements.RemoveAt(0);
                _activeElements.Add(elementTop);
                // Places the row just after the one that is now second to last, keeping child
                // order the same as list order for the layout.
                elementTop.transform.SetSiblingIndex(_activeElements[_activeElements.Count - 2].transform.GetSiblingIndex() + 1);

                // Binds the moved row to the last visible index. With 8 items culled and 5 rows,
                // that index is 12.
                elementTop.Setup(numElementsCulledAbove + _activeElements.Count - 1, _scrollListData , ElementSize);
                

                break;
            case RepurposeMethod.BottomGoesToTop:
                var elementBottom = _activeElements[_activeElements.Count - 1];
                _activeElements.RemoveAt(_activeElements.Count - 1);
                _activeElements.Insert(0, elementBottom);
                // Takes the child position of the former first row, which pushes that row down by
                // one.
                elementBottom.transform.SetSiblingIndex(_activeElements[1].transform.GetSiblingIndex());

                elementBottom.Setup(numElementsCulledAbove, _scrollListData , ElementSize);
               

                break;
        }
    }

    /// <summary>
    /// Puts an item dropped on one of the list's slots into the list at that index.
    /// </summary>
    public void AddItem<T>(T item, int index)
    {
        // The cast through object requires T to be KeyItem or a subclass, otherwise it throws
        // InvalidCastException. index must be from 0 to Count.
        _scrollListData.Insert(index, (KeyItem)(object)item);
        UpdateElements(_scrollListData);
    }

    public void StopMovement()
    {
        // Zero velocity stops inertia scrolling at once.
        _scrollRect.velocity = Vector2.zero;
    }
}
