/*
 * Fills the canvas, minus a 150-unit strip at the bottom, with a grid of arrow images. Each frame
 * it points and colors them by the summed inverse-square pull of two sources that circle the
 * center on opposite sides.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;
public class VectorField : MonoBehaviour

{
    public int VectorCount = 60;
    List<GameObject> Vectors = new List<GameObject>();
    public GameObject GsourceA;
    public GameObject GsourceB;
    float GTime;
    int XVec = 1;
    int YVec = 1;
    // Start is called before the first frame update
    void Start()
    {
        // Columns and rows follow the aspect of the usable area. For 60 arrows on 1920x1080 the
        // usable height is 930, XVec = ceil(sqrt(60 * 1920 / 930)) = 12 and YVec = ceil(12 * 930 /
        // 1920) = 6.
        XVec = Mathf.CeilToInt(Mathf.Sqrt(VectorCount * (Database.CanvasSize.x / (Database.CanvasSize.y - 150))));
        YVec = Mathf.CeilToInt(XVec * ((Database.CanvasSize.y - 150) / Database.CanvasSize.x));
        // Odd counts put a row and a column through the center of the usable area, so the example
        // becomes 13 by 7 with spacings 1920/14 and 930/8.
        if (XVec % 2 == 0)
        {
            XVec++;
        }
        if (YVec % 2 == 0)
        {
            YVec++;
        }

        float XVecSpacing = Database.CanvasSize.x / (XVec + 1);
        float YVecSpacing = (Database.CanvasSize.y - 150) / (YVec + 1);

        // Two extra per axis place arrows on both edges: columns 0 to 14 span x from -960 to 960
        // and rows span y from 540 down to -390, giving 135 arrows.
        XVec += 2;
        YVec += 2;

        for (int Y = 0; Y < YVec; Y++)
        {
            for (int X = 0; X < XVec; X++)
            {
                GameObject NewVector = Instantiate(Database.Singleton.UIObjects[1], Database.Singleton.UIObjects[0].transform);
                NewVector.GetComponent<RectTransform>().anchoredPosition = new Vector2(-Database.CanvasSize.x / 2 + XVecSpacing * X, Database.CanvasSize.y / 2 - YVecSpacing * Y);
                Vectors.Add(NewVector);
                NewVector.transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
                NewVector.SetActive(true);

            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        GsourceA.GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Cos(GTime),Mathf.Sin(GTime)) * 300;
        GsourceB.GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Cos(GTime + Mathf.PI), Mathf.Sin(GTime + Mathf.PI)) * 300;
        // 0.4π radians per second makes one full orbit every 5 seconds.
        GTime += 0.4f * Mathf.PI * Time.deltaTime;
        for (int i = 0; i < Vectors.Count; i++)
        {
            Vector2 DirA = GsourceA.transform.position - Vectors[i].transform.position;
            Vector2 DirB = GsourceB.transform.position - Vectors[i].transform.position;
            Vector2 Total = 1 / Mathf.Pow(DirA.magnitude, 2) * DirA.normalized + 1 / Mathf.Pow(DirB.magnitude, 2) * DirB.normalized;
            Vectors[i].transform.eulerAngles = new Vector3(0, 0, 90 - Mathf.Atan2(Total.x, Total.y) * Mathf.Rad2Deg);
            // Base is capped at 0.0001, so hue runs from 0.667 (blue) at zero field to 0 (red) at
            // or above the cap; 0.00005 gives 0.333, which is green.
            float Base = Total.magnitude * 2;
            if (Base > 0.0001f)
            {
                Base = 0.0001f;
            }
            Color NewColor = Color.HSVToRGB((0.0001f - Base)/0.0001f * 0.666666f, 1, 1);
            Vectors[i].GetComponent<Image>().color = NewColor;
            Vectors[i].transform.GetChild(0).GetComponent<Image>().color = NewColor;
        }
    }
}
