/*
 * Draws a measuring bar on the canvas from Var.PrimaryTarget to Var.SecondaryTarget, redrawn every
 * frame while both Visiable and SceneEnabled are set. The bar's child 0 is hidden while
 * ObjectManager.Main simulates and shown otherwise. EnableOrDisableSelf flips the same two flags
 * as in ForceDisplay and switches the bar's images on or off to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class LengthDisplay : MonoBehaviour
{
    public Variable Var;
    RectTransform rt;
    RectTransform rts;
    RectTransform Tex;

    public bool Visiable = true;
    public bool SceneEnabled = true;
    float InitialSize = 1;
    // Start is called before the first frame update
    void Start()
    {
        rt = GetComponent<RectTransform>();
        // Expects a child named Bar with children 0 to 2; Tex is this object's first grandchild.
        rts = transform.Find("Bar").GetComponent<RectTransform>();
        Tex = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        InitialSize = Camera.main.orthographicSize;
        Transform[] components = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform pot in components)
        {
            if (pot.GetComponent<Image>() != null)
            {
                pot.GetComponent<Image>().raycastTarget = false;
            }
            else if (pot.GetComponent<Text>() != null)
            {
                pot.GetComponent<Text>().raycastTarget = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Visiable && SceneEnabled)
        {
            SetPosition();
        }

    }
    void SetPosition()
    {

        if (ObjectManager.Main.Simulating)
        {
            if (rts.GetChild(0).gameObject.activeSelf)
            {
                rts.GetChild(0).gameObject.SetActive(false);

            }
        }
        else
        {
            if (!rts.GetChild(0).gameObject.activeSelf)
            {
                rts.GetChild(0).gameObject.SetActive(true);

            }
        }
            Vector2 val = Database.WorldSpaceToCanvasSpace(Var.PrimaryTarget.position);
        Vector2 vals = Database.WorldSpaceToCanvasSpace(Var.SecondaryTarget.position);

        rt.anchoredPosition = val;
        // Grows as the camera zooms in: half the initial size gives a scale of 2.
        rt.localScale = Vector3.one * (InitialSize / Camera.main.orthographicSize);
        float sc = Vector2.Distance(val, vals);
        // The distance is divided by that scale so the scaled bar spans both points, less 15
        // unscaled units: points 200 apart at scale 2 give a width of 85, drawn 170 long.
        rts.sizeDelta = new Vector2(sc/ (InitialSize / Camera.main.orthographicSize) - 15, rts.sizeDelta.y);
        Vector2 dir = val - vals;
        // The angle of dir from +X is 90 - Atan2(x, y); subtracting 180 gives -90 - Atan2, so
        // local +X points from the primary toward the secondary point.
        transform.eulerAngles = new Vector3(0, 0, -90 - Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg);
        // Tex keeps zero world rotation whatever the bar's angle.
        Tex.eulerAngles = Vector3.zero;
        // eulerAngles reads back in 0..360; angles above 270 or up to 90 put Tex at (-|x|, 60) and
        // all others at (|x|, -60), so it switches sides as the bar turns past vertical.
        if (transform.eulerAngles.z > 270 || transform.eulerAngles.z <= 90)
        {
            Tex.anchoredPosition = new Vector2(-Mathf.Abs(Tex.anchoredPosition.x), 60);

        }
        else
        {

            Tex.anchoredPosition = new Vector2(Mathf.Abs(Tex.anchoredPosition.x), -60);
        }
    }
    public void SetColor(Color col)
    {
        // Looks up rt and rts again so SetColor works even before Start.
        rt = GetComponent<RectTransform>();
        rts = transform.Find("Bar").GetComponent<RectTransform>();

        rts.GetChild(1).GetComponent<Image>().color = col;
        rts.GetChild(2).GetComponent<Image>().color = col;
        rts.GetComponent<Image>().color = col;
        GetComponent<Image>().color = col;
    }
    public void EnableOrDisableSelf(bool Scene)
    {
        if (Scene)
        {
            SceneEnabled = !SceneEnabled;
            if (!SceneEnabled) {
                rts.GetChild(0).gameObject.SetActive(false);

                rts.GetChild(1).GetComponent<Image>().enabled = false;
                rts.GetChild(2).GetComponent<Image>().enabled = false;
                rts.GetComponent<Image>().enabled = false;
                GetComponent<Image>().enabled = false;
            }
            // Flipped here and again below, so a scene toggle leaves Visiable unchanged.
            Visiable = !Visiable;
        }
        if (Visiable)
        {
            Visiable = false;


            rts.GetChild(0).gameObject.SetActive(false);

            rts.GetChild(1).GetComponent<Image>().enabled = false;
            rts.GetChild(2).GetComponent<Image>().enabled = false;
            rts.GetComponent<Image>().enabled = false;
            GetComponent<Image>().enabled = false;
        }
        else
        {
            Visiable = true;
            // While the scene is disabled, only the flag changes and nothing is drawn until
            // SceneEnabled is set.
            if (!SceneEnabled)
            {
                return;
            }

            // Runs before the bar is shown so it doesn't appear at a stale position.
            SetPosition();

            Visiable = true;


            rts.GetChild(0).gameObject.SetActive(true);

            rts.GetChild(1).GetComponent<Image>().enabled = true;
            rts.GetChild(2).GetComponent<Image>().enabled = true;
            rts.GetComponent<Image>().enabled = true;
            GetComponent<Image>().enabled = true;
        }
    }
}
