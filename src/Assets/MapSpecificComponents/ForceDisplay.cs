/*
 * Keeps a UI arrow for a force on Origin over that body on the canvas, scaled against camera zoom.
 * Outside simulation, Update also shows child 0 only for a nonzero vector; during simulation it
 * only follows Origin. SetPosition sets the arrow's length and angle, and Visiable and
 * SceneEnabled, flipped by EnableOrDisableSelf, gate what is drawn.
 */
using UnityEngine;
using UnityEngine.UI;
public class ForceDisplay : MonoBehaviour
{
    RectTransform rt;
    public Rigidbody2D Origin;
    public bool Visiable = true;
    public bool SceneEnabled = true;
    public float Scale = 1;
    /// <summary>
    /// Camera size at Start; localScale is InitialSize over the current size, so halving the size
    /// doubles the arrow.
    /// </summary>
    float InitialSize = 1;
    public float SpaceScale = 1;
    public bool ZeroVector = true;
    // Start is called before the first frame update
    void Start()
    {
        rt = GetComponent<RectTransform>();
        InitialSize = Camera.main.orthographicSize;
        // Every child Image or Text stops taking raycasts, so the arrow doesn't count as UI under
        // the pointer for CameraHandler.
        Transform[] components = gameObject.GetComponentsInChildren<Transform>();
        foreach(Transform pot in components)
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
        if (!ObjectManager.Main.Simulating)
        {
            ScalePosition();
        }
        else
        {
            if (Visiable && SceneEnabled)
            {
                rt.anchoredPosition = Database.WorldSpaceToCanvasSpace(Origin.transform.position);
            }
        }
    }
    public void SetPosition(Vector2 val, bool Scene)
    {
        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
            InitialSize = Camera.main.orthographicSize;
        }
        if (Scene)
        {
            // Only scene calls set ZeroVector; other calls do nothing while the last scene vector
            // was zero.
            ZeroVector = val.magnitude == 0;
        }
        if (Visiable && SceneEnabled && (!ZeroVector || Scene))
        {
            if (transform.GetChild(0).gameObject.activeSelf == true)
            {
                transform.GetChild(0).gameObject.SetActive(false);

            }
            if (Scene)
            {
                ZeroVector = val.magnitude == 0;
                ActiviationProcedure(val.magnitude != 0);
            }

            // Width is magnitude over Scale in canvas units, before the zoom scale: length 30 with
            // Scale 2 gives 15.
            rt.sizeDelta = new Vector2(val.magnitude / Scale, rt.sizeDelta.y);
            rt.localScale = Vector3.one * (InitialSize / Camera.main.orthographicSize);

            // Atan2(x, y) measures clockwise from +Y, so 90 minus it is the angle from +X: (1,0)
            // gives 0 degrees and (0,1) gives 90.
            transform.eulerAngles = new Vector3(0, 0, 90 - Mathf.Atan2(val.normalized.x, val.normalized.y) * Mathf.Rad2Deg);
        }
    }
    public void SetColor(Color col)
    {

        GetComponent<Image>().color = col;
        transform.GetChild(1).GetComponent<Image>().color = col;
        transform.GetChild(2).GetComponent<Image>().color = col;
    }
    void ScalePosition()
    {
        if (Visiable && SceneEnabled)
        {
            if (!transform.GetChild(0).gameObject.activeSelf && !ZeroVector)
            {
                transform.GetChild(0).gameObject.SetActive(true);

            }
            else if (transform.GetChild(0).gameObject.activeSelf && ZeroVector)
            {
                transform.GetChild(0).gameObject.SetActive(false);
            }
            Vector2 val = Database.WorldSpaceToCanvasSpace(Origin.transform.position);
            rt.anchoredPosition = val;

            rt.localScale = Vector3.one * (InitialSize / Camera.main.orthographicSize);
        }
    }
    void ActiviationProcedure(bool activate)
    {
        // Child 0 appears only outside simulation and for a nonzero vector; the images always
        // follow activate.
        if (activate&&!ObjectManager.Main.Simulating&& !ZeroVector)
        {
            transform.GetChild(0).gameObject.SetActive(activate);

        }
        else if(!activate)
        {
            transform.GetChild(0).gameObject.SetActive(activate);
        }
        GetComponent<Image>().enabled = activate;

        transform.GetChild(1).GetComponent<Image>().enabled = activate;
        transform.GetChild(2).GetComponent<Image>().enabled = activate;

    }
    public void EnableOrDisableSelf(bool Scene)
    {
        if (Scene)
        {
            // Visiable flips here and again below, so it ends unchanged; when it is true, the
            // images then follow the new SceneEnabled.
            SceneEnabled = !SceneEnabled;
            if (!SceneEnabled)
            {
                ActiviationProcedure(false);
            }
            Visiable = !Visiable;
        }
        if (Visiable)
        {
            Visiable = false;

           
            ActiviationProcedure(false);
        }
        else
        {
            Visiable = true;

            if (SceneEnabled && !ZeroVector)
            {
                ActiviationProcedure(true);
            }
        }
    }
}
