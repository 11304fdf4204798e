/*
 * Pans and zooms an orthographic camera from touch or mouse input, then keeps the view inside
 * optional world bounds. Update ignores input while the pointer is over UI unless a mouse drag is
 * already under way, uses touch handling on touch devices other than WebGL and mouse handling
 * otherwise, and clamps the position last. Zooms move the camera toward the zoom point and ask
 * ObjectManager.Main to refresh its scale display. Horizontal half-width is orthographicSize times
 * the canvas aspect taken from Database.CanvasSize.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CameraHandler : MonoBehaviour
{
    // You can tweak these values to your liking
    static readonly float PanSpeed = 20f;
    static readonly float ZoomSpeedMouse = 4f;

    static readonly float[] ZoomBounds = new float[2] { 1f, 80f };
    /// <summary>
    /// Each limit applies only when nonzero; 0 leaves that side open.
    /// </summary>
    public bool Bounded = true;
    public float MinimumY;
    public float MinimumX;
    public float MaximumY;
    public float MaximumX;
    Camera cam;
    void Awake()
    {
        cam = GetComponent<Camera>();

    }
    Vector3 lastPanPosition;
    int panFingerId;
    bool wasZoomingLastFrame;
    Vector2[] lastZoomPositions;

    /// <summary>
    /// True during a mouse drag that began off UI; this lets Update keep handling input when the
    /// pointer then crosses UI.
    /// </summary>
    public bool WasPanning;
    void Update()
    {
        if (IsPointerOverUIObject() && !WasPanning)
        {
            return;
        }
        if (Input.touchSupported && Application.platform != RuntimePlatform.WebGLPlayer)
        {
            HandleTouch();
        }
        else
        {
            HandleMouse();
        }
        if (Bounded)
        {
            if (MinimumX != 0)
            {
                // Example: size 5 on a 1600x900 canvas gives a half-width of about 8.9, so
                // MinimumX -20 holds x at or above -11.1. A breached minimum skips the maximum
                // check for that frame.
                if (transform.position.x - Camera.main.orthographicSize * (Database.CanvasSize.x / Database.CanvasSize.y) < MinimumX)
                {
                    transform.position = new Vector3(MinimumX + Camera.main.orthographicSize * (Database.CanvasSize.x / Database.CanvasSize.y), transform.position.y, transform.position.z);
                }
                else if (MaximumX != 0)
                {
                    if (transform.position.x + Camera.main.orthographicSize * (Database.CanvasSize.x / Database.CanvasSize.y) > MaximumX)
                    {
                        transform.position = new Vector3(MaximumX - Camera.main.orthographicSize * (Database.CanvasSize.x / Database.CanvasSize.y), transform.position.y, transform.position.z);

                    }
                }
            }
            else if (MaximumX != 0)
            {
                if (transform.position.x + Camera.main.orthographicSize * (Database.CanvasSize.x / Database.CanvasSize.y) > MaximumX)
                {
                    transform.position = new Vector3(MaximumX - Camera.main.orthographicSize * (Database.CanvasSize.x / Database.CanvasSize.y), transform.position.y, transform.position.z);

                }
            }

            // Half-height is orthographicSize itself, with the same min-then-max order as X.
            if (MinimumY != 0)
            {
                if (transform.position.y - Camera.main.orthographicSize < MinimumY)
                {
                    transform.position = new Vector3(transform.position.x, MinimumY + Camera.main.orthographicSize, transform.position.z);
                }
                else if (MaximumY != 0)
                {
                    if (transform.position.y + Camera.main.orthographicSize > MaximumY)
                    {
                        transform.position = new Vector3(transform.position.x, MaximumY - Camera.main.orthographicSize, transform.position.z);

                    }
                }
            }
            else if (MaximumY != 0)
            {
                if (transform.position.y + Camera.main.orthographicSize > MaximumY)
                {
                    transform.position = new Vector3(transform.position.x, MaximumY - Camera.main.orthographicSize, transform.position.z);

                }
            }
        }
    }

    void HandleTouch()
    {
        if (Input.touchCount == 1)
        {
            Touch main = Input.GetTouch(0);


            // Dividing the pixel delta by half the screen gives a fraction of half the view, which
            // is multiplied by the world half-width or half-height; the result is negated so the
            // scene follows the finger.
            transform.Translate(new Vector3(main.deltaPosition.x / (cam.pixelWidth / 2)*(cam.orthographicSize * ((float)cam.pixelWidth / cam.pixelHeight)), main.deltaPosition.y / (cam.pixelHeight / 2)* cam.orthographicSize, 0) * -1, Space.World);
        }
        else if (Input.touchCount == 2)
        {

            Touch main = Input.GetTouch(0);
            Touch secondary = Input.GetTouch(1);

            // This is the change in finger separation in pixels since the last frame; spreading is
            // positive and zooms in by a hundredth of it in world units.
            float deltaMagnitudeDiff = (main.position - secondary.position).magnitude - (main.position - main.deltaPosition - (secondary.position - secondary.deltaPosition)).magnitude;

           

            ZoomOrthoCamera(
                Camera.main.ScreenToWorldPoint((main.position + secondary.position) / 2),
                deltaMagnitudeDiff * 0.01f);
        }
    }

    void HandleMouse()
    {

        // The press frame records lastPanPosition; a press over UI never reaches here, so
        // WasPanning stays false and the held button hits the return below.
        if (Input.GetMouseButtonDown(0))
        {
            lastPanPosition = Input.mousePosition;
            WasPanning = true;
        }
        else if (Input.GetMouseButton(0) && WasPanning == false)
        {
            // This return also skips scroll zoom for the frame.
            return;
        }
        else if (Input.GetMouseButton(0))
        {
            PanCamera(Input.mousePosition);
            WasPanning = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            WasPanning = false;
        }
        else
        {
            WasPanning = false;
        }
        // Get Mouse Scroll Wheel Input
        float offset = Input.GetAxis("Mouse ScrollWheel");
        ZoomOrthoCamera(Camera.main.ScreenToWorldPoint(Input.mousePosition), offset * ZoomSpeedMouse);
    }


    private bool IsPointerOverUIObject()
    {
        // True when any raycaster hits the mouse position; this needs EventSystem.current.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }


    void PanCamera(Vector3 newPanPosition)
    {
        // Determine how much to move the camera
        Vector3 offset = cam.ScreenToViewportPoint(lastPanPosition - newPanPosition);
        Vector3 move = new Vector3(offset.x * PanSpeed, offset.y * PanSpeed, 0);

        // Perform the movement
        transform.Translate(move, Space.World);

        // Cache the position
        lastPanPosition = newPanPosition;
    }

    void ZoomCamera(float offset, float speed)
    {
        if (offset == 0)
        {
            return;
        }

        // Clamps to ZoomBounds, then to the map bounds; unlike ZoomOrthoCamera it doesn't move the
        // camera.
        float orthoSize = Mathf.Clamp(cam.orthographicSize - (offset * speed), ZoomBounds[0], ZoomBounds[1]);

        if (MaximumX != 0 && MinimumX != 0)
        {
            // The view width, 2*size*aspect, may not exceed MaximumX - MinimumX: X from -20 to 20
            // on a 16:9 canvas caps size at 11.25.
            orthoSize = Mathf.Clamp(orthoSize, 1, ((MaximumX - MinimumX) / 2) / (Database.CanvasSize.x / Database.CanvasSize.y));
        }
        if (MaximumY != 0 && MinimumY != 0)
        {
            orthoSize = Mathf.Clamp(orthoSize, 1, ((MaximumY - MinimumY) / 2));
        }
        cam.orthographicSize = orthoSize;

        if (ObjectManager.Main != null)
        {
            ObjectManager.Main.SetScaleDisplay();
        }
    }

    void ZoomOrthoCamera(Vector3 zoomTowards, float amount)
    {
        // The fraction is taken from the old size: with size 10 and amount 1, the camera moves 10%
        // toward zoomTowards while size becomes 9, which keeps that point fixed on screen when no
        // clamp applies.
        float ZoomFraction = 1.0f / cam.orthographicSize * amount;
        float PreviousOrthoSize = cam.orthographicSize;
        float orthoSize = cam.orthographicSize - amount;
        if (MaximumX != 0 && MinimumX != 0)
        {
            orthoSize = Mathf.Clamp(orthoSize, 1, ((MaximumX - MinimumX) / 2) / (Database.CanvasSize.x / Database.CanvasSize.y));
        }
        if (MaximumY != 0 && MinimumY != 0)
        {
            orthoSize = Mathf.Clamp(orthoSize, 1, ((MaximumY - MinimumY) / 2));
        }
        orthoSize = Mathf.Clamp(orthoSize, ZoomBounds[0], ZoomBounds[1]);

        // No move when the size didn't change, so a zoom held at a limit doesn't drift the camera.
        if (PreviousOrthoSize != orthoSize)
        {
            transform.position += (zoomTowards - transform.position) * ZoomFraction;


            cam.orthographicSize = orthoSize;
        }

        if (ObjectManager.Main != null)
        {
            ObjectManager.Main.SetScaleDisplay();
        }
    }
}
