/*
 * Builds a scrolling credits screen from a text resource and slowly drifts it upward while the
 * user is not touching it. On first opening, it maps template labels and images by name and reads
 * each definition line, cloning or moving objects. A shared running Y cursor moves downward as
 * items are placed, and the label templates are hidden afterwards. Update depends on creditsScroll
 * and lastTextYPos being set during population, and acts only while isOpen is set. The close
 * handler clears isOpen and returns to the settings state.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class CreditsSubMenu : SubMenuBase
{
    public GameObject[] clonableTexts;
    public GameObject[] shownImages;
    public GameObject backGroundTexture;

    private bool isPopulated;
    private float currentItemYpos;
    private Dictionary<string, GameObject> gameObjectDictionary = new Dictionary<string, GameObject>();
    private bool isOpen;
    private UIScrollView creditsScroll;
    private float lastTextYPos;

    private void Start()
    {
		// Places the "Button - X" child near the right edge at half the UI width times 0.91. For
		// example, a height of 768 with a 4:3 ratio gives 1024 / 2 * 0.91 = 465.92.
		if(GameObject.FindGameObjectWithTag("SecondCamera")!=null && targetParent!=null
			&& targetParent.transform.Find("Button - X") != null) {
			
			int myHeight = GameObject.FindGameObjectWithTag("SecondCamera").transform.parent.GetComponent<UIRoot>().manualHeight;
			Vector3 v = targetParent.transform.Find("Button - X").localPosition;
			v.x = ((float)myHeight * AspectRatioHelper.GetAr() / 2f) * 0.91f;
			targetParent.transform.Find("Button - X").localPosition = v;
		}
    }

    private void Update()
    {
        // Auto-scroll runs only with no touch, no held mouse button and no leftover momentum, so
        // it never fights a user drag.
        if (isOpen && Input.touchCount < 1 && !Input.GetMouseButton(0) && Mathf.Abs(creditsScroll.currentMomentum.y) == 0)
        {
            // Scrolling continues until the panel's local Y reaches the absolute Y of the last
            // single text item, then stops.
            if (lastTextYPos > creditsScroll.transform.localPosition.y)
            {
                if (creditsScroll.transform.GetComponent<SpringPanel>() != null)
                {
                    // Removing the SpringPanel stops a running spring animation from pulling the
                    // panel back against the manual move.
                    Destroy(creditsScroll.transform.GetComponent<SpringPanel>());
                }
                // The scroll speed is 77 units per second regardless of frame rate, scaled on
                // phone-height roots like the spacing in CreateCreditsFromText.
                Vector3 vec = new Vector3(0f, Time.deltaTime * 77f, 0f);
                if(AspectRatioHelper.IsUIRootIphoneHeight()) {
					vec *= AspectRatioHelper.phonePadHeightRatio;
				}
                creditsScroll.MoveRelative(vec);
            }
        }
    }

    protected override void PopulateSubMenu()
    {
        backGroundTexture.SetActive(true);
		
		AdjustLoadingImage();

        // Population runs once; later openings reuse the clones and only reset the scroll
        // position.
        if (!isPopulated)
        {
            UpdateGameObjectDictionary();
            creditsScroll = gameObjectDictionary["COPYRIGHT"].transform.parent.GetComponent<UIScrollView>();
            CreateCreditsFromText();
            // Only objects with a UILabel are hidden, so templates vanish while clones and images
            // stay visible.
            HideCloneableTexts();
            isPopulated = true;

        }

        creditsScroll.ResetPosition();
        isOpen = true;
    }


    private void CreateCreditsFromText()
    {
        string fileName = "Credits/CreditsDefinition";
        TextAsset fileAsTextAsset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
        // If the resource is missing, nothing is built, yet population is still marked done.
        if (fileAsTextAsset == null)
            return;
        StringReader reader = new StringReader(fileAsTextAsset.text);
        for (string textLine = reader.ReadLine(); textLine != null; textLine = reader.ReadLine())
        {
            GameObject obj = null;

            // Lines shorter than two characters match no branch and are skipped.
            if (textLine.Length > 1 && textLine.Substring(0, 2) == "//")
            {
                continue;
            }
            else if (textLine.Length > 1 && textLine.StartsWith("<NEWLINE>"))
            {
                // For example, "<NEWLINE>40" moves the cursor down 40 units, or 40 times the phone
                // ratio rounded up on phone roots. A non-numeric value makes int.Parse throw.
                string lineNumberAsString = textLine.Substring(textLine.IndexOf('>') + 1);
                int lineNumber = int.Parse(lineNumberAsString);
				if(AspectRatioHelper.IsUIRootIphoneHeight()) {
					lineNumber = Mathf.CeilToInt(lineNumber * AspectRatioHelper.phonePadHeightRatio);
				}
                currentItemYpos -= lineNumber;


            }
            else if (textLine.Length > 1 && textLine.StartsWith("<IMAGE>"))
            {
                string objName = textLine.Substring(textLine.IndexOf('>') + 1);
                // Images are moved, not cloned, so naming one image twice leaves it at its last
                // position.
                obj = gameObjectDictionary[objName];
                int imageHeight = obj.GetComponent<UISprite>().height;
                // The image is centred on the cursor. Integer halves mean a 101-high sprite
                // advances the cursor by only 100.
                currentItemYpos -= imageHeight / 2;
                PositionGameObjectToY(obj, currentItemYpos);
                currentItemYpos -= imageHeight / 2;
            }
            else if (textLine.Length > 1 && textLine.StartsWith("<TEXT_"))
            {
                // In "<TEXT_NAME>content", the template name lies between the first '_' and the
                // first '>', and the label text follows that '>'.
                int startObjIndex = textLine.IndexOf('_') + 1;
                int endObjIndex = textLine.IndexOf('>');
                string objName = textLine.Substring(startObjIndex, endObjIndex - startObjIndex);
                string objText = textLine.Substring(textLine.IndexOf('>') + 1);
                // STUDENTS lines fill two side-by-side columns from the "_left" and "_right"
                // templates. Both columns share one Y and the left label's height; text without
                // '|' throws.
                if (objName == "STUDENTS")
                {
                    obj = NGUITools.AddChild(gameObjectDictionary[objName + "_left"].transform.parent.gameObject, gameObjectDictionary[objName + "_left"]);
                    obj.transform.localScale = gameObjectDictionary[objName + "_left"].transform.localScale;
                    obj.transform.localPosition = gameObjectDictionary[objName + "_left"].transform.localPosition;
                    obj.GetComponent<UILabel>().text = objText.Split('|')[0];
                    float elementHeight = obj.transform.localScale.y * obj.GetComponent<UILabel>().height;
                    currentItemYpos -= elementHeight / 2;
                    PositionGameObjectToY(obj, currentItemYpos);

                    obj = NGUITools.AddChild(gameObjectDictionary[objName + "_right"].transform.parent.gameObject, gameObjectDictionary[objName + "_right"]);
                    obj.transform.localScale = gameObjectDictionary[objName + "_right"].transform.localScale;
                    obj.transform.localPosition = gameObjectDictionary[objName + "_right"].transform.localPosition;
                    obj.GetComponent<UILabel>().text = objText.Split('|')[1];
                    PositionGameObjectToY(obj, currentItemYpos);
                    currentItemYpos -= elementHeight / 2;
                }
                else
                {
                    obj = NGUITools.AddChild(gameObjectDictionary[objName].transform.parent.gameObject, gameObjectDictionary[objName]);
                    obj.transform.localScale = gameObjectDictionary[objName].transform.localScale;
                    obj.GetComponent<UILabel>().text = objText;
                    float elementHeight = obj.transform.localScale.y * obj.GetComponent<UILabel>().height; ;
                    currentItemYpos -= elementHeight / 2;
                    PositionGameObjectToY(obj, currentItemYpos);
                    // Only this branch updates the scroll stop point, stored as a positive value
                    // while the cursor runs negative.
                    lastTextYPos = Mathf.Abs(currentItemYpos);
                    currentItemYpos -= elementHeight / 2;
                }

            }
        }
    }

    public void CloseCreditsButtonClicked()
    {
        isOpen = false;
		parentScript.ChangeStateTo (InGameGUIController.InGameGUIState.Settings);
    }

    private void UpdateGameObjectDictionary()
    {
        for (int i = 0; i < clonableTexts.Length; i++)
        {
            // Keys are object names, so a later object with the same name replaces the earlier
            // one.
            gameObjectDictionary[clonableTexts[i].name] = clonableTexts[i];
        }
        for (int i = 0; i < shownImages.Length; i++)
        {
            gameObjectDictionary[shownImages[i].name] = shownImages[i];
        }
    }

    private void PositionGameObjectToY(GameObject go, float newYPos)
    {
        // Only y changes; x and z keep the template's or scene's values.
        Vector3 vecPos = go.transform.localPosition;
        vecPos.y = newYPos;
        go.transform.localPosition = vecPos;
    }

    private void HideCloneableTexts()
    {
        foreach (KeyValuePair<string, GameObject> pair in gameObjectDictionary)
        {
            if (pair.Value.GetComponent<UILabel>() != null)
                pair.Value.SetActive(false);
        }
    }

	private void AdjustLoadingImage()
	{
		// The width covers the screen at the reference height, and the height follows a 4:3 ratio
		// of that width. For example, 768 at 16:9 gives a width of 1366 and a height of 1025.
		UITexture tex = backGroundTexture.GetComponent<UITexture>();

		int height = AspectRatioHelper.padHeight;

		if(AspectRatioHelper.IsUIRootIphoneHeight()) {
			height = AspectRatioHelper.phoneHeight;
		}
		int width = Mathf.CeilToInt(AspectRatioHelper.GetAr() * height);
		int calcHeight = Mathf.CeilToInt(width*3f/4f);

		tex.width = width;
		tex.height = calcHeight;
	}
}
