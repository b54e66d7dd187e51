/*
 * Drives the zombie viewer scene through simulated frames, clicks and input axes, then checks
 * animation, skin visibility, textures, camera zoom, rotation, a timed blood splash and a plugin's
 * log output. Each test advances frames after acting so updates run before asserting.
 */
using UnityEngine;
using Xunit;

public class ZombieViewerTests : PlayerTest
{
    [Fact]
    public void ButtonsPlayAnimationsSwitchSkinsAndTextures()
    {
        Engine.LoadScene("Zombie_asset");
        Engine.Frames(2);
        GUI.Click("Walk_1");
        Engine.Frames(2);
        Assert.Equal("Walk_1", Obj("Zombie").animation.Playing);

        GUI.Click("Three");
        GUI.Click("Type 2");
        Engine.Frames(2);
        for (int i = 1; i <= 5; i++)
            Assert.Equal(i == 3, Obj("Zombie/Skin_" + i).renderer.enabled);
        Assert.Equal("zombie_part4_type2", Obj("Zombie/Part_4").renderer.material.mainTexture.name);
    }

    [Fact]
    public void ScrollZoomsDragTurnsAndTheBloodSplashExpires()
    {
        Engine.LoadScene("Zombie_asset");
        Engine.Frames(1);
        Input.SetAxis("Mouse ScrollWheel", 5f);
        Engine.Frames(1);
        // The third argument is decimal precision, so the field of view must equal 55 when rounded
        // to three places.
        Assert.Equal(55f, Camera.main.fieldOfView, 3);

        float before = Obj("Zombie").transform.eulerAngles.y;
        Input.SetMouseButton(0, true);
        Input.SetAxis("Mouse X", -30f);
        Engine.Frames(1);
        Input.SetMouseButton(0, false);
        Assert.True(Obj("Zombie").transform.eulerAngles.y - before > 5f);

        Assert.NotNull(GameObject.Find("Blood Splash"));
        // The splash is present at this point and must be gone after 200 more frames.
        Engine.Frames(200);
        Assert.Null(GameObject.Find("Blood Splash"));
    }

    [Fact]
    public void TestDllLogsItsNameAtStartAndPrintsMessages()
    {
        GameObject go = new GameObject("Plugin", typeof(TestDLL));
        Engine.Frames(1);
        Assert.Contains("TestDLL\t\t\t:\tPlugin", log);
        go.SendMessage("PrintMSG", "hello");
        Assert.Contains("hello\t\t\t\tPlugin", log);
    }
}
