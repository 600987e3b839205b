/*
 * Checks PanelManager and WindowSwitch by opening the BallItem prefab under different panel names
 * as generic BaseViews. It then reads which views are shown and what their parents are. Open modes
 * decide whether the previous panel is hidden and whether the history is kept; closing walks that
 * history back. The closes with animation wait for the current view's OnAnimEnd before another
 * close takes effect.
 */
using System.Collections.Generic;
using CommonWorkFlow.UIBase;
using UnityEngine;
using Xunit;

public class PanelTests
{
    const string Path = "Prefabs/UI/BallItem";
    readonly PanelManager panels;

    public PanelTests()
    {
        Scene.Start("LevelEditor");
        panels = PanelManager.instance;
        // The window pool is emptied before each Fact, so a pooled panel is only found where a
        // Fact puts one there.
        WindowSwitch.instance.UIPerfabPool = new Dictionary<string, BaseView>();
    }

    BaseView Open(string name, OpenPanelType type = OpenPanelType.Open_Mul) => panels.OpenPanel<BaseView>(name, Path, type);
    static bool Shown(BaseView view) => view.gameObject.activeSelf;

    /// <summary>Hides without calling OnAnimEnd, as a panel whose closing animation is still running.</summary>
    class AnimatedView : BaseView
    {
        public override void OnExit() => gameObject.SetActive(false);
    }

    [Fact]
    public void PanelsOpenFromResourcesOrThePoolAndCloseBackToThePrevious()
    {
        var a = Open("A");
        Assert.Same(panels.UITransform, a.transform.parent);
        var b = Open("B");
        Assert.False(Shown(a));
        Assert.True(Shown(b));
        panels.CloseCurrentPanel();
        Assert.True(Shown(a));
        Assert.False(Shown(b));
        // Reopening a name already created returns that same view, not a new instance.
        Assert.Same(b, Open("B"));
        // A panel can be opened under a given parent instead of UITransform. Reopening it there
        // returns the same view.
        var inner = panels.OpenPanel<BaseView>("I", Path, OpenPanelType.Open_Mul, true, a.transform);
        Assert.Same(a.transform, inner.transform.parent);
        Assert.Same(inner, panels.OpenPanel<BaseView>("I", Path, OpenPanelType.Open_Mul, true, a.transform));

        var pooled = Object.Instantiate(Resources.Load<GameObject>(Path)).AddComponent<BaseView>();
        WindowSwitch.instance.UIPerfabPool = new Dictionary<string, BaseView> { { "P", pooled } };
        // With no prefab at the path, a pooled view under the name is used and moved under
        // UITransform. A name in neither place gives null.
        Assert.Same(pooled, panels.OpenPanel<BaseView>("P", "no/such/panel"));
        Assert.Same(panels.UITransform, pooled.transform.parent);
        Assert.Null(panels.OpenPanel<BaseView>("Q", "no/such/panel"));
    }

    [Fact]
    public void NotDisableKeepsThePreviousShownAndSingleForgetsTheHistory()
    {
        var a = Open("A");
        // Open_NotDisable leaves A shown. Closing B shows A again as the previous panel.
        var b = Open("B", OpenPanelType.Open_NotDisable);
        Assert.True(Shown(a));
        panels.CloseCurrentPanel();
        Assert.False(Shown(b));
        Assert.True(Shown(a));
        Open("B");
        // Open_Single drops the history, so closing C shows nothing: A stays hidden and no panel
        // is current.
        var c = Open("C", OpenPanelType.Open_Single);
        panels.CloseCurrentPanel();
        Assert.False(Shown(c));
        Assert.False(Shown(a));
        Assert.Null(WindowSwitch.instance.CurPanel);
    }

    [Fact]
    public void CloseSomeClosesTwoAndCloseAllClosesEverything()
    {
        var a = Open("A");
        var b = Open("B");
        var c = Open("C");
        Open("D");
        // With A to D open, one call closes D and C and leaves B shown and current.
        panels.CloseSomePanel();
        Assert.True(Shown(b));
        Assert.Equal("B", WindowSwitch.instance.CurPanel.name);
        panels.CloseAllPanel();
        Assert.False(Shown(a) || Shown(b) || Shown(c));
        Assert.Null(WindowSwitch.instance.CurPanel);
    }

    [Fact]
    public void CloseWithAnimationWaitsForOnAnimEndBeforeClosingAgain()
    {
        // With nothing open, this call must not throw.
        panels.CloseCurrentPanelWithAnim();
        var a = Open("A");
        var b = panels.OpenPanel<AnimatedView>("B", Path);
        var c = panels.OpenPanel<AnimatedView>("C", Path);
        // The first close runs C's OnExit, which only hides it. The second close is ignored while
        // C's OnAnimEnd is pending, so B stays shown.
        panels.CloseCurrentPanelWithAnim();
        panels.CloseCurrentPanelWithAnim();
        Assert.True(Shown(b));
        c.OnAnimEnd();
        panels.CloseCurrentPanelWithAnim();
        Assert.False(Shown(b));
        Assert.True(Shown(a));
        b.OnAnimEnd();

        // A panel without a view and a destroyed one have no callback to wait for.
        new GameObject("X", true).transform.SetParent(panels.UITransform, false);
        panels.OpenPanel<AnimatedView>("X", Path);
        panels.CloseCurrentPanelWithAnim();
        panels.OpenPanel<AnimatedView>("D", Path, isdestory: true);
        panels.CloseCurrentPanelWithAnim();
        // E closes at once, which shows neither X nor the destroyed D left the manager waiting.
        var e = panels.OpenPanel<AnimatedView>("E", Path);
        panels.CloseCurrentPanelWithAnim();
        Assert.False(Shown(e));
        Assert.True(Shown(a));
    }

    [Fact]
    public void PreOpenedPanelsStayHiddenAndListedNamesKeepTheirPlace()
    {
        var a = Open("A");
        // A pre-opened panel is created hidden and does not become the current panel.
        WindowSwitch.instance.PerOpenWindow<BaseView>("P", Path);
        var p = panels.UITransform.Find("P").GetComponent<BaseView>();
        Assert.False(Shown(p));
        Assert.True(Shown(a));
        Assert.Equal("A", WindowSwitch.instance.CurPanel.name);

        Open("B");
        // Reopening A moves it to the last child, so it is drawn on top.
        Open("A");
        Assert.Equal("A", panels.UITransform.GetChild(panels.UITransform.childCount - 1).name);
        WindowSwitch.instance.AutoHierarchyNameID = new[] { "B" };
        Open("B");
        // A name listed in AutoHierarchyNameID keeps its sibling place when reopened, so A stays
        // last.
        Assert.Equal("A", panels.UITransform.GetChild(panels.UITransform.childCount - 1).name);
    }
}
