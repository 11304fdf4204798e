/*
 * Holds shared UI lists and the canvas size and maps world points to canvas space; the static
 * helpers need Start to have filled CanvasSize.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Database : MonoBehaviour
{
    public static Database Singleton;
    public List<GameObject> UIObjects = new List<GameObject>();
    public List<Sprite> UISprite = new List<Sprite>();

    private void Start()
    {
        Singleton = this;
        CanvasSize = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;
    }


    public static Vector2 CanvasSize=new Vector2();

    public static Vector2 WorldSpaceToCanvasSpace(Vector2 Pos)
    {
        Vector2 LocalViewport = Camera.main.WorldToViewportPoint(Pos);

        // Shifts viewport 0..1 to a centred canvas position: (0.5,0.5) maps to (0,0) and (1,1) to
        // half the canvas size.
        Vector2 CanvasSpace = new Vector2(LocalViewport.x * CanvasSize.x - CanvasSize.x * .5f, LocalViewport.y * CanvasSize.y - CanvasSize.y * .5f);
        return CanvasSpace;
    }
    public static float VLToWS()
    {
        // Full view height divided by canvas height, in world units.
        return (2 * Camera.main.orthographicSize) / CanvasSize.y;
    }
}
