using System.Collections.Generic;
using UnityEngine;

public class AutoFocus : MonoBehaviour
{
    public float Spacing = 1;
    public List<Transform> FocusObjects = new List<Transform>();
    public float MinimumFOV = -1;
    public float IntialFOV=1;
    // Start is called before the first frame update
    void Start()
    {
        // This overwrites any inspector value with the main camera's orthographic size at start.
        IntialFOV = Camera.main.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
