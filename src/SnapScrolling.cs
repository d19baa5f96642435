/*
 * Builds a horizontal carousel of buttons under this RectTransform and keeps it settling on the
 * button nearest the content's current offset. Start clones the prefab once per button, spaces the
 * clones 270 units apart and records each clone's negated position as its content offset. Every
 * physics step ScrollButton finds the nearest offset, eases that button to full size and up to
 * four buttons on each side toward smaller sizes and fixed slots. Once no drag is flagged and the
 * swipe has slowed, it also eases the content onto the chosen button. Scrolling is the switch that
 * suspends this snapping and turns inertia back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnapScrolling : MonoBehaviour
{
    /// <summary>
    /// Number of clones built in Start; guestTexture needs at least this many entries, and
    /// ScrollButton reads the first and last buttonPos entries, so zero buttons throws there.
    /// </summary>
    public int totalButtons;
    /// <summary>
    /// Working index from ScrollButton's nearest-offset search; SelectedButtonID takes its value
    /// once the search ends.
    /// </summary>
    public int ButtonID;
    public int SelectedButtonID;
    public float snapSpeed;
    public float scaleSpeed;
    public GameObject buttonPrefab;
    public ScrollRect scrollRect;
    public GameObject[] instButtons;
    public float buttonXSize;

    public Texture[] guestTexture;

    /// <summary>
    /// Content offset per button, the negation of its local position. Entry 0 is never assigned and
    /// stays zero; with button 0 at x 0 the entries run 0, -270, -540 and so on.
    /// </summary>
    Vector2[] buttonPos;
    RectTransform contentRect;
    Vector2 contentVector;

    bool isScrolling;

    /// <summary>
    /// Assigned in Awake, so it points at whichever instance woke last.
    /// </summary>
    public static SnapScrolling instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        contentRect = GetComponent<RectTransform>();
        buttonXSize = buttonPrefab.GetComponent<RectTransform>().sizeDelta.x;
        instButtons = new GameObject[totalButtons];
        buttonPos = new Vector2[totalButtons];
        for (int i = 0; i < totalButtons; i++)
        {
            // Passing false parents the clone under this content while keeping the prefab's local
            // layout.
            instButtons[i] = Instantiate(buttonPrefab, transform, false);
            instButtons[i].GetComponent<RawImage>().texture = guestTexture[i];
            if(i != 0)
            {
                // Each clone sits 270 units right of the previous one and keeps its own y;
                // ScrollButton assumes the same 270 spacing for neighbour slots.
                instButtons[i].transform.localPosition = new Vector2(instButtons[i-1].transform.localPosition.x + 270, instButtons[i].transform.localPosition.y);
                buttonPos[i] = -instButtons[i].transform.localPosition;
            }
        }

    }

    /// <summary>
    /// Runs every physics step, which is why ScrollButton's easing factors use Time.fixedDeltaTime.
    /// </summary>
    void FixedUpdate()
    {
        ScrollButton();
    }

    /// <summary>
    /// True suspends snapping and re-enables inertia so the ScrollRect can coast; false only clears
    /// the flag and leaves inertia for ScrollButton to turn off.
    /// </summary>
    public void Scrolling(bool scroll)
    {
        isScrolling = scroll;
        if (scroll)
        {
            scrollRect.inertia = true;
        }
    }

    void ScrollButton()
    {
        // Past the first or last offset with no drag flagged, inertia is cut so the content stops
        // coasting beyond the ends.
        if (((contentRect.anchoredPosition.x >= buttonPos[0].x && !isScrolling)) || ((contentRect.anchoredPosition.x <= buttonPos[buttonPos.Length-1].x && !isScrolling)))
        {
            scrollRect.inertia = false;
        }
        float nearestPos = float.MaxValue;
        for (int i = 0; i < totalButtons; i++)
        {
            float distance = Mathf.Abs(contentRect.anchoredPosition.x - buttonPos[i].x);
            // Strict comparison keeps the lower index on ties. Example: content x -300 against
            // offsets 0, -270, -540 gives distances 300, 30, 240, so button 1 wins.
            if (distance < nearestPos)
            {
                nearestPos = distance;
                ButtonID = i;
            }
        }
        SelectedButtonID = ButtonID;
        // SmoothStep clamps its factor to 0..1 and eases it. With scaleSpeed 10 and a 0.02 step
        // the factor 0.2 becomes 0.104, so a scale of 0.8 moves to about 0.821.
        instButtons[SelectedButtonID].transform.localScale = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID].transform.localScale.x, 1f, scaleSpeed * Time.fixedDeltaTime), Mathf.SmoothStep(instButtons[SelectedButtonID].transform.localScale.y, 1f, scaleSpeed * Time.fixedDeltaTime));
        if (SelectedButtonID - 1 >= 0)
        {
            instButtons[SelectedButtonID-1].transform.localScale = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID - 1].transform.localScale.x, 0.8f, scaleSpeed * Time.fixedDeltaTime), Mathf.SmoothStep(instButtons[SelectedButtonID - 1].transform.localScale.y, 0.8f, scaleSpeed * Time.fixedDeltaTime));
            // Each neighbour's target x is the slot next to the button one step nearer the
            // selection. With button 2 selected and offset -540, this gives 540 - 270 = 270,
            // button 1's own slot. The y is forced to 0.
            instButtons[SelectedButtonID - 1].transform.localPosition = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID - 1].transform.localPosition.x, (-buttonPos[SelectedButtonID].x) - 270, scaleSpeed * Time.fixedDeltaTime), 0);
        }
        if (SelectedButtonID + 1 < instButtons.Length)
        {
            instButtons[SelectedButtonID + 1].transform.localScale = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID + 1].transform.localScale.x, 0.8f, scaleSpeed * Time.fixedDeltaTime), Mathf.SmoothStep(instButtons[SelectedButtonID + 1].transform.localScale.y, 0.8f, scaleSpeed * Time.fixedDeltaTime));
            instButtons[SelectedButtonID + 1].transform.localPosition = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID + 1].transform.localPosition.x, (-buttonPos[SelectedButtonID].x) + 270, scaleSpeed * Time.fixedDeltaTime), 0);
        }
        if (SelectedButtonID - 2 >= 0)
        {
            instButtons[SelectedButtonID - 2].transform.localScale = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID - 2].transform.localScale.x, 0.8f, scaleSpeed * Time.fixedDeltaTime), Mathf.SmoothStep(instButtons[SelectedButtonID - 2].transform.localScale.y, 0.8f, scaleSpeed * Time.fixedDeltaTime));
            instButtons[SelectedButtonID - 2].transform.localPosition = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID - 2].transform.localPosition.x, (-buttonPos[SelectedButtonID - 1].x) - 270, scaleSpeed * Time.fixedDeltaTime), 0);
        }
        if (SelectedButtonID + 2 < instButtons.Length)
        {
            instButtons[SelectedButtonID + 2].transform.localScale = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID + 2].transform.localScale.x, 0.8f, scaleSpeed * Time.fixedDeltaTime), Mathf.SmoothStep(instButtons[SelectedButtonID + 2].transform.localScale.y, 0.8f, scaleSpeed * Time.fixedDeltaTime));
            instButtons[SelectedButtonID + 2].transform.localPosition = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID + 2].transform.localPosition.x, (-buttonPos[SelectedButtonID + 1].x) + 270, scaleSpeed * Time.fixedDeltaTime), 0);
        }
        if (SelectedButtonID - 3 >= 0)
        {
            instButtons[SelectedButtonID - 3].transform.localScale = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID - 3].transform.localScale.x, 0.8f, scaleSpeed * Time.fixedDeltaTime), Mathf.SmoothStep(instButtons[SelectedButtonID - 3].transform.localScale.y, 0.8f, scaleSpeed * Time.fixedDeltaTime));
            instButtons[SelectedButtonID - 3].transform.localPosition = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID - 3].transform.localPosition.x, (-buttonPos[SelectedButtonID - 2].x) - 270, scaleSpeed * Time.fixedDeltaTime), 0);
        }
        if (SelectedButtonID + 3 < instButtons.Length)
        {
            instButtons[SelectedButtonID + 3].transform.localScale = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID + 3].transform.localScale.x, 0.8f, scaleSpeed * Time.fixedDeltaTime), Mathf.SmoothStep(instButtons[SelectedButtonID + 3].transform.localScale.y, 0.8f, scaleSpeed * Time.fixedDeltaTime));
            instButtons[SelectedButtonID + 3].transform.localPosition = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID + 3].transform.localPosition.x, (-buttonPos[SelectedButtonID + 2].x) + 270, scaleSpeed * Time.fixedDeltaTime), 0);
        }
        // Buttons four away shrink toward zero; buttons farther than four keep whatever scale and
        // position they had.
        if (SelectedButtonID - 4 >= 0)
        {
            instButtons[SelectedButtonID - 4].transform.localScale = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID - 4].transform.localScale.x, 0, scaleSpeed * Time.fixedDeltaTime), Mathf.SmoothStep(instButtons[SelectedButtonID - 4].transform.localScale.y, 0, scaleSpeed * Time.fixedDeltaTime));
            instButtons[SelectedButtonID - 4].transform.localPosition = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID - 4].transform.localPosition.x, (-buttonPos[SelectedButtonID - 3].x) - 270, scaleSpeed * Time.fixedDeltaTime), 0);
        }
        if (SelectedButtonID + 4 < instButtons.Length)
        {
            instButtons[SelectedButtonID + 4].transform.localScale = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID + 4].transform.localScale.x, 0, scaleSpeed * Time.fixedDeltaTime), Mathf.SmoothStep(instButtons[SelectedButtonID + 4].transform.localScale.y, 0, scaleSpeed * Time.fixedDeltaTime));
            instButtons[SelectedButtonID + 4].transform.localPosition = new Vector2(Mathf.SmoothStep(instButtons[SelectedButtonID + 4].transform.localPosition.x, (-buttonPos[SelectedButtonID + 3].x) + 270, scaleSpeed * Time.fixedDeltaTime), 0);
        }

        float swipeVelocity = Mathf.Abs(scrollRect.velocity.x);

        // A slow swipe with no drag flagged loses inertia so the snap below can take over.
        if (swipeVelocity < 400 && !isScrolling)
        {
            scrollRect.inertia = false;
        }

        // A speed of exactly 400 does not return here, so snapping still runs.
        if (isScrolling || swipeVelocity > 400) return;

        // Only x is written into contentVector, whose y is never set and stays zero, so every snap
        // also sets the content's y to 0.
        contentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, buttonPos[SelectedButtonID].x, snapSpeed * Time.fixedDeltaTime);
        contentRect.anchoredPosition = contentVector;
    }
}
