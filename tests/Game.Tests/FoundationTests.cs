/*
 * Exercises small engine helpers and components: component-wise vector maths, world-scale setting,
 * depth-first child lookup, alpha and shader changes, animation reset, PlayMaker event fan-out,
 * and a few behaviours stepped through frames. Each test builds its own objects with Make,
 * advances time with Frames and reads the results back. Listener supplies the two-state FSM that
 * the event test uses to see which objects received PING.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class FoundationTests : EngineTest
{
    [Fact]
    public void VectorsMultiplyAndDivideByComponent()
    {
        Assert.Equal(new Vector2(8, 15), new Vector2(2, 3).Mul(new Vector2(4, 5)));
        Assert.Equal(new Vector3(2, 3, 4), new Vector3(4, 9, 16).Div(new Vector3(2, 3, 4)));
        // Dividing by a zero component does not throw; that component becomes positive infinity,
        // here 1 / 0 on x.
        Assert.True(float.IsPositiveInfinity(new Vector2(1, 1).Div(new Vector2(0, 1)).x));
    }

    [Fact]
    public void SetGlobalScaleDividesByTheParentsWorldScale()
    {
        var parent = Make("Parent");
        parent.transform.localScale = new Vector3(2, 4, 1);
        var child = Make("Child", parent);
        // The parent's world scale is (2, 4, 1), so a wanted world scale of 4 on each axis needs
        // local 4/2, 4/4 and 4/1, which is (2, 1, 4).
        child.SetGlobalScale(4, 4, 4);
        Assert.Equal(new Vector3(2, 1, 4), child.transform.localScale);
        child.SetGlobalScale(new Vector3(8, 8, 8));
        // The Vector3 overload is checked through lossyScale, so its local scale must multiply
        // back to 8 on every axis: (4, 2, 8) under (2, 4, 1).
        Assert.Equal(new Vector3(8, 8, 8), child.transform.lossyScale);
    }

    [Fact]
    public void GetChildByNameSearchesDepthFirst()
    {
        var root = Make("Root");
        var deep = Make("X", Make("A", root));
        Make("X", root);
        // The X inside A wins over the X directly under Root, so the search goes down into a child
        // before it tries that child's later siblings.
        Assert.Same(deep, root.GetChildByName("X"));
        Assert.Null(root.GetChildByName(""));
    }

    [Fact]
    public void SetAlphaSwapsTheShaderOnlyWhenTheMaterialHasNoColour()
    {
        var plain = Make("Plain").AddComponent<MeshRenderer>();
        plain.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
        var coloured = Make("Coloured").AddComponent<MeshRenderer>();
        coloured.sharedMaterial = new Material(Shader.Find("Sprites/Default")) { color = Color.red };
        // The plain material has no colour assigned, so SetAlpha moves it to the fade shader and
        // writes the alpha there. The red one keeps its shader and only its alpha changes, even
        // through the recursive variant.
        plain.gameObject.SetAlpha(0.5f);
        coloured.gameObject.RecursiveSetAlpha(0.25f);
        Assert.Equal("Unlit/AlphaSelfIllumWithFade", plain.material.shader.name);
        Assert.Equal(0.5f, plain.material.color.a);
        Assert.Equal("Sprites/Default", coloured.material.shader.name);
        Assert.Equal(new Color(1, 0, 0, 0.25f), coloured.material.color);
    }

    [Fact]
    public void ResetAnimationRewindsAndStopsPlayingClips()
    {
        var root = Make("Root");
        var anim = Make("Pers", root).AddComponent<Animation>();
        anim.AddClip(new AnimationClip { length = 2 }, "Walk");
        anim.Play("Walk");
        // Thirty frames let the Walk clip run, so it counts as playing when checked recursively
        // from Root.
        Frames(30);
        Assert.True(root.IsAnimationPlaying("Walk", isRecursive: true));
        // Without isRecursive only Root itself is checked, and Root has no Animation.
        Assert.False(root.IsAnimationPlaying());
        root.RecursiveResetAnimation();
        Assert.False(anim.isPlaying);
        // Reset stops the clip and puts its time back to 0, not where thirty frames took it.
        Assert.Equal(0f, anim["Walk"].time);
    }

    [Fact]
    public void RecursiveSendEventReachesTheObjectAndItsDirectChildrenOnly()
    {
        var root = Listener(Make("Root"));
        var child = Listener(Make("Child", root.gameObject));
        var grandchild = Listener(Make("Grandchild", child.gameObject));
        // One frame lets each FSM start and enter Idle before the event is sent.
        Frames(1);
        root.gameObject.RecursiveSendEventToGameObject("PING");
        // The grandchild stays Idle, so the event reaches one level of children only.
        Assert.Equal(new[] { "Got", "Got", "Idle" }, new[] { root.ActiveStateName, child.ActiveStateName, grandchild.ActiveStateName });
    }

    /// <summary>An FSM that goes from "Idle" to "Got" on PING.</summary>
    internal static PlayMakerFSM Listener(GameObject go)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Idle").AddTransition("PING", "Got");
        fsm.Fsm.AddState("Got");
        return fsm;
    }

    [Fact]
    public void HelpHandSwitcherDisablesTheHintOnlyWhenTheSettingIsOne()
    {
        foreach (int setting in new[] { 1, 2 })
        {
            // Each pass makes a fresh Hint object, so the stored setting is read by a new
            // HelpHandSwitcher on its first frame. A setting of 1 disables the FSM and 2 leaves it
            // enabled.
            PlayerPrefs.SetInt("Total/DisableHelpHand", setting);
            var hint = Make("Hint");
            var fsm = hint.AddComponent<PlayMakerFSM>();
            hint.AddComponent<HelpHandSwitcher>();
            Frames(1);
            Assert.Equal(setting != 1, fsm.enabled);
        }
    }

    [Fact]
    public void TimeInIapFormCountsOneTickPerIntervalOfOneOverSpeed()
    {
        Make("Form").AddComponent<RZ_TimeToPurchaseInIapForm>().speed = 2;
        // Five frames of 0.25 make 1.25 seconds. At speed 2 a tick falls every 0.5 seconds, so two
        // whole ticks fit and Total/IAPwait holds 2.
        Frames(5, 0.25f);
        Assert.Equal(2, PlayerPrefs.GetInt("Total/IAPwait"));
    }

    [Fact]
    public void EmptyComponentsRunWithoutEffect()
    {
        var go = Make("Go");
        go.AddComponent<checkPlatformNewApp>();
        go.AddComponent<DK_LIFT_Reparent>();
        go.AddComponent<Mesh_Handler>();
        Frames(3);
        Assert.True(go.activeSelf);
        // Besides staying active, the object must log no errors over three frames with these
        // components attached.
        Assert.Empty(EngineLoop.Errors);
    }
}
