using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    static Vector2 Pos(GameObject g) => g.GetComponent<RectTransform>().anchoredPosition;

    /// <summary>
    /// Presses at the screen centre, moves dx, dy pixels in moves equal steps of one frame each,
    /// then releases.
    /// </summary>
    static void Drag(Player p, float dx, float dy, int moves)
    {
        p.Do("mouse 960 540");
        p.Do("press");
        p.Frames(1);
        for (int i = 1; i <= moves; i++)
        {
            p.Do($"mouse {960 + dx * i / moves} {540 + dy * i / moves}");
            p.Frames(1);
        }
        p.Do("release");
        p.Frames(1);
    }

    // The planet pulls the player; Horizontal walks round it, Space jumps, pressed once on a frame without a physics step too; touching lands.
    [Fact]
    public void GravityAndWalking()
    {
        Player p = Game.Level(2);
        Rigidbody2D body = p.Find("Player").GetComponent<Rigidbody2D>();
        Vector2 centre = p.Find("Planet").transform.position;
        float R() => Vector2.Distance(body.position, centre);
        Assert.True(Vector2.Dot(body.velocity.normalized, (centre - body.position).normalized) > 0.99f);
        // One physics step of 0.02 s under a pull of 66.74 × 0.3 / r²; at r = 2 that is 5.0055 ×
        // 0.02 ≈ 0.1.
        Assert.Equal(66.74f * 0.3f / (R() * R()) * 0.02f, body.velocity.magnitude, 4);
        p.Do("axis Horizontal 1");
        p.Frames(30);
        // Thirty frames of walking carry the player round the planet to x over 27, at a walking
        // speed of 10.
        Assert.True(body.position.x > 27 && body.position.y < 2, body.position.ToString());
        Assert.Equal(10, body.velocity.magnitude, 0);
        p.Do("axis Horizontal 0");
        float r0 = R();
        Time.fixedDeltaTime = 0.05f;   // a physics step every third frame: none in the frame of the press
        p.Do("key Space");
        p.Frames(3);
        // Back to the default step for the rest of the test.
        Time.fixedDeltaTime = 0.02f;
        p.Frames(27);
        Assert.True(R() > r0 + 1, R().ToString());
        p.Frames(120);
        // A radius under 3.5 with almost no speed counts as landed.
        Assert.True(R() < 3.5f && body.velocity.magnitude < 0.1f, R() + " " + body.velocity);
        Assert.Empty(Host.Errors);
    }

    // Dragging pans the camera, the wheel zooms it and the scale text follows; no pan from over the UI.
    [Fact]
    public void CameraPanAndZoom()
    {
        Player p = Game.Level(2);
        Transform cam = Camera.main.transform;
        Text scale = p.Find("Canvas/ScaleText").GetComponent<Text>();
        Assert.Equal("3.7 m", scale.text);
        // At size 10 a pixel spans 20 / 1080 world units, so 96 pixels up move the camera 1.78
        // down.
        Drag(p, -192, 96, 2);
        Assert.Equal(2, cam.position.x, 3);
        Assert.Equal(-1.78f, cam.position.y, 2);
        p.Do("scroll 1");
        p.Frames(1);
        Assert.Equal(6, Camera.main.orthographicSize, 3);
        // The scale text follows the size: 3.7 × 6 / 10 = 2.22.
        Assert.Equal("2.22 m", scale.text);
        // Zooming from 10 to 6 moves the camera 4/10 of the way to the point under the pointer:
        // (-3.56, 1.78) × 0.4 = (-1.42, 0.71).
        Assert.Equal(new Vector2(0.578f, -1.067f), (Vector2)cam.position, (a, b) => (a - b).magnitude < 1e-3f);
        // This point lies over the UI, so neither the scroll nor the press there changes the
        // camera.
        p.Do("mouse 200 780");
        p.Do("scroll 1");
        p.Do("press");
        p.Frames(1);
        p.Do("mouse 900 500");
        p.Frames(3);
        p.Do("release");
        p.Frames(1);
        Assert.Equal(0.578f, cam.position.x, 3);
        Assert.Equal(6, Camera.main.orthographicSize, 3);
        Assert.Empty(Host.Errors);
    }

    // One finger pans as the finger moves, two fingers spreading zoom in and the scale text follows, the size stays
    // within the level's bounds; a finger over the panel leaves the camera.
    [Fact]
    public void TouchPanAndPinch()
    {
        Player p = Game.Level(2);
        Transform cam = Camera.main.transform;
        // One finger moves (-200, 100) pixels, 3.7 and 1.85 units at size 10; an empty touch lifts
        // it before two fingers spread from 120 to 320 pixels apart.
        foreach (string t in new[] { "960 540", "760 640", "", "900 540 1020 540", "800 540 1120 540" }) { p.Do("touch " + t); p.Frames(1); }
        Assert.Equal(new Vector2(3.7f, -1.85f), (Vector2)cam.position, (a, b) => (a - b).magnitude < 1e-2f);
        Assert.Equal(8, Camera.main.orthographicSize, 3);
        Assert.Equal("2.96 m", p.Find("Canvas/ScaleText").GetComponent<Text>().text);
        // A full-width spread, then a pinch from 1920 to 1 pixel apart, which zooms out only as
        // far as the limit of 20.
        foreach (string t in new[] { "0 540 1920 540", "", "0 540 1920 540", "960 540 961 540", "" }) { p.Do("touch " + t); p.Frames(1); }
        Assert.Equal(20, Camera.main.orthographicSize, 3);
        Vector3 zoomed = cam.position;
        // The finger starts over the panel, so its move does not pan.
        foreach (string t in new[] { "200 780", "300 700" }) { p.Do("touch " + t); p.Frames(1); }
        Assert.Equal(zoomed, cam.position);
        Assert.Empty(Host.Errors);
    }

    // The force arrow and the length bar sit on the box, scale with the zoom, take their colours and hide;
    // the arrow also hides while F is switched off (zero) in the Finish zone, and is back after stop.
    [Fact]
    public void Overlays()
    {
        Player p = Game.Level(2);
        GameObject arrow = p.Find("Canvas/Overlays/F Arrow"), bar = p.Find("Canvas/Overlays/L Bar");
        Transform box = p.Find("Box").transform, wall = p.Find("Wall").transform;
        Image fi = arrow.GetComponent<Image>(), li = bar.transform.Find("Bar").GetComponent<Image>();
        Assert.Equal(Color.red, fi.color);
        Assert.Equal(Color.yellow, li.color);
        Assert.Equal(200, arrow.GetComponent<RectTransform>().sizeDelta.x, 3);
        p.Do("mouse 960 540");
        p.Do("scroll 1");
        p.Frames(1);
        // Overlays scale as 10 / size, so zooming in to 6 enlarges them.
        Assert.Equal(10 / 6f, arrow.transform.localScale.x, 3);
        Assert.Equal(10 / 6f, bar.transform.localScale.x, 3);
        p.Do("click Canvas/ShowF");
        p.Do("click Canvas/ShowL");
        Assert.False(fi.enabled);
        Assert.False(li.enabled);
        p.Do("click Canvas/ShowF");
        p.Do("click Canvas/ShowL");
        Assert.True(fi.enabled);
        Assert.True(li.enabled);
        p.Do("click Canvas/Play");
        p.Frames(30);
        Assert.True(box.position.x > -7.5f, box.position.ToString());
        Vector2 at = Database.WorldSpaceToCanvasSpace(box.position);
        Assert.Equal(at, Pos(arrow));
        Assert.Equal(at, Pos(bar));
        float canvasLength = Vector2.Distance(at, Database.WorldSpaceToCanvasSpace(wall.position));
        // The bar is 0.6 of the box-to-wall distance on the canvas, less 15.
        Assert.Equal(canvasLength * 0.6f - 15, li.GetComponent<RectTransform>().sizeDelta.x, 1);
        p.Frames(100);
        Assert.False(fi.enabled);
        p.Do("click Canvas/Stop");
        p.Frames(30);
        Assert.True(fi.enabled);
        Assert.Empty(Host.Errors);
    }

    static Player ToNumberStep()
    {
        Player p = Game.Level(1);
        // The blocker takes every click until the step that opens the hole.
        Assert.True(p.Find("Canvas/Tutorial/Blocker").activeSelf);
        for (int i = 0; i < 3; i++)
        {
            p.Do("click Canvas/Tutorial/Next");
            p.Frames(40);
        }
        Assert.Equal(3, Tutorial.Main.TutorialIndex);
        // From step 3 the hole lets clicks through to the control the step asks for.
        Assert.True(p.Find("Canvas/Tutorial/Hole").activeSelf && !p.Find("Canvas/Tutorial/Blocker").activeSelf);
        p.Do("click Canvas/NewVar");
        p.Frames(30);
        p.Do("type CreateVar/Name G");
        p.Do("click CreateVar/Vector");
        p.Do("click CreateVar/Accept");
        p.Frames(40);
        Assert.Equal(4, Tutorial.Main.TutorialIndex);
        // Each click moves the tutorial on by one step, from 4 to 8.
        foreach (string c in new[] { "Tab1", "VarBar/VarButton[1]/Button", "Tab3", "Ops/Plus" })
        {
            p.Do("click " + c);
            p.Frames(40);
        }
        Assert.Equal(8, Tutorial.Main.TutorialIndex);
        return p;
    }

    // The tutorial moves on as the player does each step.
    [Fact]
    public void TutorialSteps()
    {
        Player p = ToNumberStep();
        p.Do("type Number 0");
        p.Frames(40);
        Assert.Equal(9, Tutorial.Main.TutorialIndex);
        Assert.Equal("Open the Functions tab.", p.Find("Canvas/Tutorial/Box/Frame/Inner/Text").GetComponent<Text>().text);
        Assert.True(p.Find("Editor/Tab4").GetComponent<Button>().interactable);
        Assert.Empty(Host.Errors);
    }

    // The number step waits for a typed zero; a lone sign or point is no number yet.
    [Theory]
    [InlineData("5", 8)]
    [InlineData("-", 8)]
    [InlineData(".", 8)]
    [InlineData("0.0", 9)]
    public void TutorialNumberStepWaitsForZero(string typed, int step)
    {
        Player p = ToNumberStep();
        p.Do("type Number " + typed);
        p.Frames(5);
        // A non-zero number and text that is no number yet both leave step 8; 0.0 counts as zero.
        Assert.Equal(step, Tutorial.Main.TutorialIndex);
        Assert.Empty(Host.Errors);
    }

    // The menu's arrows turn and change colour as the sources move.
    [Fact]
    public void VectorFieldArrows()
    {
        Player p = Game.Start();
        Transform[] arrows = p.Find("Canvas/Field").transform.Cast<Transform>().Where(t => t.name.StartsWith("Arrow")).ToArray();
        Assert.Equal(135, arrows.Length);
        float[] turn = arrows.Select(a => a.eulerAngles.z).ToArray();
        Color[] colour = arrows.Select(a => a.GetComponent<Image>().color).ToArray();
        p.Frames(30);
        // More than 100 of the 135 arrows turn over a degree in 30 frames, and more than 50 change
        // colour.
        Assert.True(arrows.Where((a, i) => Mathf.Abs(a.eulerAngles.z - turn[i]) > 1).Count() > 100);
        Assert.True(arrows.Where((a, i) => a.GetComponent<Image>().color != colour[i]).Count() > 50);
        // The arrow's first child carries the same colour as the arrow.
        Assert.Equal(arrows[7].GetComponent<Image>().color, arrows[7].GetChild(0).GetComponent<Image>().color);
        Assert.Empty(Host.Errors);
    }

    // Panning stops where the view meets a bound; the maximum bounds hold when the minimum ones are 0.
    [Theory]
    [InlineData(-1800, 0, false, 22.22f, 0)]
    [InlineData(1800, 0, false, -22.22f, 0)]
    [InlineData(0, -1000, false, 0, 10)]
    [InlineData(0, 1000, false, 0, -10)]
    [InlineData(-1800, -1000, true, 22.22f, 10)]
    public void CameraPanStopsAtBounds(float dx, float dy, bool noMinimum, float x, float y)
    {
        Player p = Game.Level(2);
        if (noMinimum) Camera.main.GetComponent<CameraHandler>().MinimumX = Camera.main.GetComponent<CameraHandler>().MinimumY = 0;
        // Three drags of 1800 pixels reach far past any bound.
        for (int i = 0; i < 3; i++) Drag(p, dx, dy, 3);
        // At size 10 the half width is 10 × 16/9 = 17.78, so a bound of 40 stops the view at
        // 22.22; y stops at 10, a half height inside 20.
        Assert.Equal(x, Camera.main.transform.position.x, 2);
        Assert.Equal(y, Camera.main.transform.position.y, 2);
    }

    // Zoom stays between 1 and the bounds' half height, and zooming out at an edge pulls the view back in.
    [Fact]
    public void CameraZoomStaysInBounds()
    {
        Player p = Game.Level(2);
        Drag(p, -1800, 0, 3);
        Drag(p, -1800, 0, 3);
        p.Do("scroll -10");
        p.Frames(1);
        Assert.Equal(20, Camera.main.orthographicSize, 3);
        // At the size limit of 20 the half width is 35.56, so the view is pulled back to 40 -
        // 35.56 = 4.44.
        Assert.Equal(40 - 20 * 16 / 9f, Camera.main.transform.position.x, 2);
        Assert.Equal("7.41 m", p.Find("Canvas/ScaleText").GetComponent<Text>().text);
        p.Do("scroll 10");
        p.Frames(1);
        Assert.Equal(1, Camera.main.orthographicSize, 3);
    }
}
