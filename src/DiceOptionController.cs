/*
 * Shows up to three dice faces as choices above a piece. AddOption fills slots in order.
 * ShowOptions lays the slots out, detaches the panel and enlarges it, while HideOptions reattaches
 * and collapses it. Opening one panel first hides every object tagged options.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiceOptionController : MonoBehaviour {
    public SpriteRenderer[] options;
    public Sprite[] faces;
    public Material[] colorMaterials;
    public int optionCount;
    public Transform parent;
    public Sprite bgForTwo;
    public Sprite bgForThree;
    public Vector3[] two;
    public Vector3[] three;

    // Use this for initialization
    void Start () {
        optionCount = 0;
        // Cached so HideOptions can reattach the panel after ShowOptions unparents it.
        parent = transform.parent;
        ClearOptions();
        SetMaterials();
    }

    public void SetMaterials()
    {
        // GetComponentInParent also checks this object, so the tag comes from the nearest object
        // up the hierarchy that has a CircleCollider2D. An unlisted tag keeps the current
        // material.
        if(GetComponentInParent<CircleCollider2D>().gameObject.tag == "bluepiece")
        {
            GetComponent<SpriteRenderer>().material = colorMaterials[0];
        }
        else if (GetComponentInParent<CircleCollider2D>().gameObject.tag == "greenpiece")
        {
            GetComponent<SpriteRenderer>().material = colorMaterials[1];
        }
        else if (GetComponentInParent<CircleCollider2D>().gameObject.tag == "redpiece")
        {
            GetComponent<SpriteRenderer>().material = colorMaterials[2];
        }
        else if (GetComponentInParent<CircleCollider2D>().gameObject.tag == "yellowpiece")
        {
            GetComponent<SpriteRenderer>().material = colorMaterials[3];
        }


    }

    public int GetOptionsCount()
    {
        return optionCount;
    }
	
    public void ClearOptions()
    {
        // Assumes at least three slots. Resetting optionCount makes AddOption refill from the
        // first slot.
        for(int i=0; i<3; i++)
        {
            options[i].gameObject.SetActive(false);
            print("cleared");
        }

        optionCount = 0;
    }

    public void AddOption(int num)
    {
        // num is a die value counted from 1, so a roll of 4 shows faces[3].
        options[optionCount].sprite = faces[num - 1];
        options[optionCount].gameObject.SetActive(true);
        print(num + "" + options[optionCount].gameObject.activeInHierarchy);
        optionCount++;
    }

    public bool ShowOptions()
    {
        // Zero scale marks a hidden panel, so this call toggles between open and closed.
        if (gameObject.transform.localScale == Vector3.zero)
        {
            GameObject[] allOption = GameObject.FindGameObjectsWithTag("options");
            for (int i=0;i<allOption.Length;i++)
            {
                allOption[i].GetComponent<DiceOptionController>().HideOptions();
            }
            // With fewer than two options there is no choice, so the panel stays hidden and false
            // is returned. True means the panel opened or was closed.
            if (optionCount > 1)
            {
                SetOrientation();
                // Unparenting keeps the world position, so the next scale is in world units and no
                // longer follows the piece.
                gameObject.transform.parent = null;

                gameObject.transform.localScale = new Vector3(0.9375f, 0.9375f, 0.9375f);
                return true;
            }
            return false;
        }
        else
        {
            HideOptions();
        }
        return true;
    }

    public void HideOptions()
    {
        if(gameObject.transform.parent == null)
        {
            gameObject.transform.SetParent(parent);
        }
        gameObject.transform.localScale = Vector3.zero;
        // The position is relative to the cached parent, just above the piece.
        gameObject.transform.localPosition = new Vector3(0, 5.85f, 0);
    }

    public void SetOrientation()
    {
        // One or two options use the two layout; three options use three.
        if (optionCount <= 2)
        {
            for (int i = 0; i < optionCount; i++)
            {
                options[i].gameObject.transform.localPosition = two[i];
            }
        }
        else
        {
            for (int i = 0; i < optionCount; i++)
            {
                options[i].gameObject.transform.localPosition = three[i];
            }
        }
    }


    // Update is called once per frame
    void Update () {
		
	}
}
