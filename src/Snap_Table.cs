/*
 * Drives a horizontal snapping carousel of table buttons inside a ScrollRect. Start instantiates
 * totalButtons buttons spaced 473 units apart and labels them from tableAmount. It records in
 * buttonPos the content offset that centers each button. Every physics step, ScrollButton selects
 * the button nearest the content position, highlights it, and pulls its two neighbours to 473
 * units either side. When no drag is active and the speed is low, it eases the content onto the
 * selection. tableAmount must be at least totalButtons long, and tableTextures needs at least
 * three entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class Snap_Table : MonoBehaviour
{
    public int totalButtons;
    public int ButtonID;
    public int SelectedButtonID;
    public float snapSpeed;
    public float scaleSpeed;
    public GameObject buttonPrefab;
    public ScrollRect scrollRect;
    public RawImage[] instButtons;
    public RawImage[] instGlow;
    
    public static Snap_Table instance;
    public float buttonXSize;
    
    private Vector2[] buttonPos;
    private RectTransform contentRect;
    private Vector2 contentVector;
    
    /// <summary>
    /// Set only through Scrolling; while true, no snapping or inertia cutoff happens.
    /// </summary>
    private bool isScrolling;

    public Texture[] tableTextures;
    public int[] tableAmount;
    
    void Awake()
    {
        instance = this;
    }

    void Start () 
    {
        contentRect = GetComponent<RectTransform>();
        buttonXSize = buttonPrefab.GetComponent<RectTransform>().sizeDelta.x;
        instButtons = new RawImage[totalButtons];
        instGlow = new RawImage[totalButtons];
        buttonPos = new Vector2[totalButtons];

        for(int i=0;i<totalButtons;i++)
        {
            GameObject obj = Instantiate(buttonPrefab,transform,false);
            instButtons[i] = obj.GetComponent<RawImage>();
            // Child index 1 of the prefab must carry the glow RawImage.
            instGlow[i] = obj.transform.GetChild(1).GetComponent<RawImage>();
            obj.GetComponentInChildren<Text>().text = tableAmount[i].ToString();

            // The first button keeps the prefab's position, and buttonPos[0] stays (0,0). Button i
            // sits 473·i further right, so with a prefab at x 0, buttonPos[2].x is -946.
            if(i == 0)
            {
                continue;
            }
            instButtons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(
                instButtons[i-1].GetComponent<RectTransform>().anchoredPosition.x + 473f,
                instButtons[i].GetComponent<RectTransform>().anchoredPosition.y);
            
            buttonPos[i] = -instButtons[i].GetComponent<RectTransform>().anchoredPosition;
        }
    }

    private void FixedUpdate()
    {
        ScrollButton();
    }
   
    public void Scrolling(bool scroll)
    {
        isScrolling = scroll;

        if (scroll) scrollRect.inertia = true;
    }
    void ScrollButton()
    {
        // When the content has been dragged past either end and released, inertia is cut so it
        // cannot glide further out.
        if (contentRect.anchoredPosition.x >= buttonPos[0].x && !isScrolling ||
            contentRect.anchoredPosition.x <= buttonPos[buttonPos.Length - 1].x && !isScrolling)
        {
            scrollRect.inertia = false;
        }

        // Linear nearest search on x only; because the comparison is strict, a tie keeps the lower
        // index.
        float nearestPos = float.MaxValue;
        for (int i = 0; i < totalButtons; i++)
        {
            float distance = Mathf.Abs(contentRect.anchoredPosition.x - buttonPos[i].x);
            if (distance < nearestPos)
            {
                nearestPos = distance;
                ButtonID = i;
            }
        }
        instButtons[ButtonID].texture = tableTextures[1];
        instGlow[ButtonID].enabled = true;
        
        SelectedButtonID = ButtonID;
        
        // SmoothStep with t = scaleSpeed·fixedDeltaTime moves part of the way each step. For
        // example, scaleSpeed 10 at 0.02 s gives t 0.2, and any t of 1 or more jumps straight to
        // the target.
        instButtons[SelectedButtonID].transform.localScale = new Vector2(
            Mathf.SmoothStep(instButtons[SelectedButtonID].transform.localScale.x,1f, scaleSpeed * Time.fixedDeltaTime),
            Mathf.SmoothStep(instButtons[SelectedButtonID].transform.localScale.y, 1f, scaleSpeed * Time.fixedDeltaTime));

        // Each step restyles only the selected button and its immediate neighbours.
        if(SelectedButtonID-1 >= 0)
        {
            instGlow[SelectedButtonID-1].enabled = false;
            instButtons[SelectedButtonID - 1].texture = tableTextures[0];
            
            instButtons[SelectedButtonID - 1].transform.localScale = new Vector2(
                Mathf.SmoothStep(instButtons[SelectedButtonID-1].transform.localScale.x,
                    0.8f, scaleSpeed * Time.fixedDeltaTime),
                Mathf.SmoothStep(instButtons[SelectedButtonID-1].transform.localScale.y, 
                    0.8f, scaleSpeed * Time.fixedDeltaTime));

            // Neighbours are placed relative to the selected button's slot, -buttonPos[sel].x ∓
            // 473, and their y is forced to 0.
            instButtons[SelectedButtonID - 1].GetComponent<RectTransform>().anchoredPosition = new Vector2(
                Mathf.SmoothStep(instButtons[SelectedButtonID-1].GetComponent<RectTransform>().anchoredPosition.x,
                    -buttonPos[SelectedButtonID].x - 473f, scaleSpeed * Time.fixedDeltaTime), 0);
        }

        if(SelectedButtonID+1 < instButtons.Length)
        {
            instGlow[SelectedButtonID+1].enabled = false;
            instButtons[SelectedButtonID + 1].texture = tableTextures[2];
            
            instButtons[SelectedButtonID + 1].transform.localScale = new Vector2(
                Mathf.SmoothStep(instButtons[SelectedButtonID+1].transform.localScale.x, 
                    0.8f, scaleSpeed * Time.fixedDeltaTime),
                Mathf.SmoothStep(instButtons[SelectedButtonID+1].transform.localScale.y, 
                    0.8f, scaleSpeed * Time.fixedDeltaTime));

            instButtons[SelectedButtonID + 1].GetComponent<RectTransform>().anchoredPosition = new Vector2(
                Mathf.SmoothStep(instButtons[SelectedButtonID+1].GetComponent<RectTransform>().anchoredPosition.x,
                    -buttonPos[SelectedButtonID].x + 473f, scaleSpeed * Time.fixedDeltaTime), 0);
        }

        // 473 also serves as the speed threshold. Faster content keeps gliding with inertia, while
        // slower undragged content loses inertia and starts snapping.
        var scrollSpeed = Mathf.Abs(scrollRect.velocity.x);
        
        if (scrollSpeed < 473f && !isScrolling)
        {
            scrollRect.inertia = false;
        }

        
        if(isScrolling || scrollSpeed > 473f)
        {
            return;
        }


        // contentVector.y is never assigned, so it stays 0 and each snap step also sets the
        // content's y to 0.
        contentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, buttonPos[SelectedButtonID].x, snapSpeed * Time.fixedDeltaTime);
        contentRect.anchoredPosition = contentVector;
    }
}
