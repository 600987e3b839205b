using CommonWorkFlow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    readonly GameObject camera;

    /// <summary>
    /// xUnit builds a new instance for every Fact, so Scene.Start runs before each one. Components
    /// added to the camera therefore land on that run's objects.
    /// </summary>
    public ComponentTests()
    {
        Scene.Start("LevelEditor");
        camera = GameObject.Find("Main Camera");
    }

    [Fact]
    public void AnimatorHelperPlaysForwardBackAndStopsAndPassesOnItsEvents()
    {
        var animator = camera.AddComponent<Animator>();
        var helper = camera.AddComponent<AnimatorHelper>();
        helper.manimationName = "open";
        Assert.Equal(mAnimationStatue.Stop, helper.PlayingMode());
        helper.AnimationPlay();
        Assert.Equal(mAnimationStatue.PlayForward, helper.PlayingMode());
        Assert.Equal("open", animator.state);
        helper.AnimationPlayBack();
        Assert.Equal(mAnimationStatue.PlayBack, helper.PlayingMode());
        Assert.Equal(mAnimationStatue.PlayBack, helper.animaStatue);
        // "close" is played and advanced half a second. AnimsToBeginStart then goes back to the
        // clip held in manimationName, not the last one played, at time 0. The mode stays PlayBack
        // throughout.
        helper.AnimationPlay("close");
        animator.Update(0.5f);
        helper.AnimsToBeginStart();
        Assert.Equal(("open", 0f, mAnimationStatue.PlayBack), (animator.state, animator.stateTime, helper.PlayingMode()));
        helper.AnimatorStop("idle");
        Assert.Equal(("idle", mAnimationStatue.Stop), (animator.state, helper.PlayingMode()));
        helper.AnimatorHiddle();
        Assert.False(animator.enabled);

        int finished = 0, marked = 0;
        // With no callback assigned yet, this call must not throw. The final counts of 1 and 1
        // show it ran nothing.
        helper.OnAnimationClipFinish();
        helper.OnAnimationFinish = () => finished++;
        helper.AnimationFunc_1 = () => marked++;
        helper.OnAnimationClipFinish();
        helper.AnimationFunc1();
        Assert.Equal((1, 1), (finished, marked));
    }

    [Fact]
    public void AnEffectReplaysEachTimeItIsShownAndHidesAtItsEnd()
    {
        var animator = camera.AddComponent<Animator>();
        var effect = camera.AddComponent<Animator_Effect_hide>();
        // The effect puts its animator on state "0" when added. It does so again when its object
        // is shown again, even after another state was played.
        Assert.Equal("0", animator.state);
        animator.Play("other");
        camera.SetActive(false);
        camera.SetActive(true);
        Assert.Equal("0", animator.state);
        effect.OnAnimatonFinish();
        Assert.False(camera.activeSelf);
    }

    [Fact]
    public void GuidancePassesClicksInsideItsTargetOnly()
    {
        var level = GameObject.Find("level");
        var filter = level.AddComponent<GuidanceEventPenetrate>();
        // With no target image set, every point is reported valid.
        Assert.True(filter.IsRaycastLocationValid(new Vector2(500, 500), null));
        var target = level.AddComponent<Image>();
        target.rectTransform.sizeDelta = new Vector2(100, 100);
        target.transform.position = new Vector3(500, 500, 0);
        filter.SetTargetImage(target);
        // The target is 100 by 100 and placed at (500, 500). The results show the rect is taken
        // around that position. (540, 460) is within 50 on both axes, so it is inside and reports
        // false: the click goes through to the target. (600, 500) is 100 to the right, outside,
        // and reports true.
        Assert.False(filter.IsRaycastLocationValid(new Vector2(540, 460), null));
        Assert.True(filter.IsRaycastLocationValid(new Vector2(600, 500), null));
    }

    [Fact]
    public void GreyingSharesOneMaterialButTextsHaveTheirOwn()
    {
        var image = GameObject.Find("level").AddComponent<Image>();
        var text = GameObject.Find("level").GetComponent<Text>();
        var sprite = camera.AddComponent<SpriteRenderer>();
        var renderer = GameObject.Find("Canvas").AddComponent<MeshRenderer>();
        ImageGrey.OnImageGrey(image);
        ImageGrey.OnTextGrey(text);
        ImageGrey.OnSpriteGrey(sprite);
        ImageGrey.OnRendererGrey(renderer);
        // The image, sprite and mesh renderer end up with one shared grey material. The text gets
        // a material of its own that uses the same shader.
        Assert.Equal("Sprites/ImageGrey", image.material.shader.name);
        Assert.Same(image.material, sprite.material);
        Assert.Same(image.material, renderer.sharedMaterial);
        Assert.NotSame(image.material, text.material);
        Assert.Equal("Sprites/ImageGrey", text.material.shader.name);
    }

    [Fact]
    public void StartSetsTheColliderSizeAndTheTrailOrder()
    {
        var level = GameObject.Find("level");
        ((RectTransform)level.transform).sizeDelta = new Vector2(300, 80);
        var box = level.AddComponent<BoxCollider2D>();
        level.AddComponent<SelfAdaption>();
        var trail = camera.AddComponent<TrailRenderer>();
        var order = camera.AddComponent<TrailSortingOrder>();
        order.m_TrailRanderer = trail;
        order.m_SortingOrder = 7;
        // The collider size and the trail order are only read after one engine step, because the
        // components set them in Start.
        Engine.Step();
        Assert.Equal((300f, 80f), (box.size.x, box.size.y));
        Assert.Equal(7, trail.sortingOrder);
    }

    [Fact]
    public void WaterVerticesFollowTheWaveInBothModes()
    {
        var filter = camera.AddComponent<MeshFilter>();
        // A single vertex with x 0.5 and z 2, so the two wave terms use different phases.
        filter.sharedMesh = new Mesh { vertices = new[] { new Vector3(0.5f, 1, 2) } };
        var wave = camera.AddComponent<WaterWave>();
        Engine.Step();
        float t = Time.time;
        // In additive mode, y = 1 + sin(t + x)·0.5 + sin(t + z)·0.5. With x 0.5 and z 2, that is
        // the expression shown, compared to four decimal places.
        Assert.Equal(1 + Mathf.Sin(t + 0.5f) * 0.5f + Mathf.Sin(t + 2) * 0.5f, filter.mesh.vertices[0].y, 4);
        wave.isMultiply = true;
        Engine.Step();
        // Multiply mode uses the product of the two sines instead: y = 1 + sin(t + 0.5)·sin(t +
        // 2)·0.5.
        Assert.Equal(1 + Mathf.Sin(Time.time + 0.5f) * Mathf.Sin(Time.time + 2) * 0.5f, filter.mesh.vertices[0].y, 4);
    }
}
