/*
 * Runs the game's scripts in a fresh example Scene for each test, calling their methods or Scene's
 * pointer helpers, and advances time with Engine.Frame and Engine.Wait at 0.02 s a frame. The node
 * list, the condition list and PlayerPrefs are static or on disk and outlive a Scene, so the
 * constructor clears them first. Parallel runs are turned off because every test shares them. Add
 * makes nodes through the controller and returns the shared node list, so indices follow creation
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Pair = SerializableVars.StringPair;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the scripts in the example's scene, with the engine's stand-in doing the frames.
public class ScriptsTests
{
    Scene scene;

    public ScriptsTests()
    {
        AbilityContainer.abilityContainers.Clear();
        DialogeController.conditions.Clear();
        PlayerPrefs.DeleteAll();
        scene = new Scene();
        Engine.Frame();
    }

    // Fire at (0, 0), Water at (200, 0), Air at (400, 0).
    List<AbilityContainer> Add(params int[] ids)
    {
        foreach (var id in ids)
            scene.abilityController.CreateAbility(id);
        return scene.Nodes;
    }

    /// <summary>
    /// Single throws unless the node has exactly one link, so it is used only on nodes with one.
    /// </summary>
    static Vector2 Point(AbilityContainer node, int index) => node.connectionDatas.Single().line.GetPosition(index);

    [Fact]
    public void LeftDragMovesNodeAndTheEndsOfItsLines()
    {
        var nodes = Add(0, 1, 2);
        nodes[1].MakeConnection(nodes[0]);
        nodes[0].maxConnection = 3;
        nodes[0].MakeConnection(nodes[2]);
        // Press puts the pointer on Fire at (0, 0), so Drag(30, 40) moves Fire by (30, 40);
        // Water's line ends at Fire as point 1 and Air's starts there as point 0, and both follow.
        scene.Press(0, 0);
        scene.Drag(30, 40);
        scene.Release();
        var moved = new Vector2(30, 40);
        Assert.Equal(moved, nodes[0].rectTransform.anchoredPosition);
        Assert.Equal(moved, Point(nodes[1], 1));
        Assert.Equal(moved, Point(nodes[2], 0));
    }

    [Fact]
    public void RightDragLinksAndUnlinksTheNearestNodeWithinReach()
    {
        var nodes = Add(0, 1, 2);
        var helperLine = LineControl.Instance.helperLine.gameObject;
        scene.Press(0, 1);
        // (190, 10) is about 14.1 from Water at (200, 0) and about 210 from Air, so only Water is
        // picked and shines.
        scene.Drag(190, 10);
        Engine.Frame();
        Assert.True(helperLine.activeSelf);
        Assert.True(nodes[1].shineObj.enabled);
        Assert.False(nodes[2].shineObj.enabled);
        scene.Release();
        Engine.Frame();
        Assert.False(helperLine.activeSelf);
        Assert.False(nodes[1].shineObj.enabled);
        var line = nodes[0].connectionDatas.Single().line;
        Assert.Same(line, nodes[1].connectionDatas.Single().line);

        // A second right drag onto a linked node unlinks the pair and destroys their line, which
        // then equals null.
        scene.Press(0, 1);
        scene.Drag(190, 10);
        scene.Release();
        Assert.Empty(nodes[0].connectionDatas);
        Assert.Empty(nodes[1].connectionDatas);
        Assert.True(line == null);

        scene.Press(0, 1);
        // (0, 300) is about 361 from Water and 500 from Air, too far for any link.
        scene.Drag(0, 300);
        scene.Release();
        Assert.Empty(nodes[0].connectionDatas);

        // With room for one link each, Air–Water is refused because Water is full, and Fire–Air
        // because Fire is.
        nodes[1].maxConnection = 1;
        nodes[0].MakeConnection(nodes[1]);
        nodes[2].MakeConnection(nodes[1]);
        nodes[0].maxConnection = 1;
        nodes[0].MakeConnection(nodes[2]);
        Assert.Single(nodes[1].connectionDatas);
        Assert.Empty(nodes[2].connectionDatas);
    }

    [Fact]
    public void GetNearestCountsMaxDistanceAndPrunesDestroyedNodes()
    {
        var nodes = Add(0, 1, 2);
        var (fire, water, air) = (nodes[0], nodes[1], nodes[2]);
        // Water at 200 is exactly 120 from (80, 0) and is found, but from (79, 0) it is 121 away;
        // Fire, nearer the point, is never its own nearest.
        Assert.Same(water, fire.GetNearest(new Vector2(80, 0), 120f));
        Assert.Null(fire.GetNearest(new Vector2(79, 0), 120f));
        Object.Destroy(water.gameObject);
        // Air at 400 is 110 from (290, 0); the destroyed Water is skipped and dropped from the
        // list.
        Assert.Same(air, fire.GetNearest(new Vector2(290, 0), 120f));
        Assert.Equal(new[] { fire, air }, AbilityContainer.abilityContainers);
    }

    [Fact]
    public void TipShowsWhileThePointerIsOverTheNode()
    {
        var fire = Add(0)[0];
        fire.OnPointerEnter(null);
        Assert.True(fire.tip.activeSelf);
        fire.OnPointerExit(null);
        Assert.False(fire.tip.activeSelf);
    }

    [Fact]
    public void CreateAbilityAddsANodeOfThatPrefab()
    {
        var water = Assert.Single(Add(1));
        var prefab = scene.abilityController.abilitesPrefabs[1].GetComponent<AbilityContainer>();
        Assert.Equal("Water", water.abilityName);
        Assert.Same(scene.canvas.transform, water.transform.parent);
        // The tip and Outline belong to the prefab, so the clone holds its own copies.
        Assert.NotSame(prefab.tip, water.tip);
        Assert.NotSame(prefab.shineObj, water.shineObj);
    }

    [Fact]
    public void FinalRunsTheMatchingCraftOrShowsTheClueForThreeSeconds()
    {
        // A linked pair from a scene that is gone adds nothing to the graph.
        var old = Add(1, 2);
        old[0].MakeConnection(old[1]);
        old.ToList().ForEach(node => Object.Destroy(node.gameObject));
        var nodes = Add(0, 1, 2);
        var clue = scene.abilityController.onOutOffClue;
        var crafted = 0;
        scene.abilityController.craftActions[0].onCraft.AddListener(() => crafted++);
        nodes[0].MakeConnection(nodes[1]);
        // The one Fire–Water link matches Steam, so its action runs, counted once here, and the
        // clue stays hidden.
        scene.abilityController.Final(true);
        Assert.Equal(1, crafted);
        Assert.False(clue.activeSelf);

        nodes[1].MakeConnection(nodes[2]);
        // Two links match no one-link recipe, so the clue shows.
        scene.abilityController.Final(true);
        Assert.True(clue.activeSelf);
        Engine.Wait(2f);
        // Only Water–Air is left: Storm matches, and no craft action names it.
        nodes[0].MakeConnection(nodes[1]);
        scene.abilityController.Final(true);
        // Wait(2.9) is 145 frames and Wait(0.2) is 10 more: the clue lasts 3 s from this Final,
        // though 4.9 s have passed since it first showed.
        Engine.Wait(2.9f);
        Assert.True(clue.activeSelf);
        Engine.Wait(0.2f);
        Assert.False(clue.activeSelf);
        Assert.Equal(1, crafted);
    }

    [Fact]
    public void RecipesMatchTheSortedGraphPairByPair()
    {
        var controller = scene.abilityController;
        var pairs = new List<Pair> { new Pair("B", "C"), new Pair("a", "B"), new Pair("B", "A"), new Pair("A", "C") };
        // Sorting is by key, then value, with upper case first: "a" comes after "B", as in an
        // ordinal comparison.
        controller.SortGraph(pairs);
        Assert.Equal(new[] { new Pair("A", "C"), new Pair("B", "A"), new Pair("B", "C"), new Pair("a", "B") }, pairs);

        controller.currentGraph = new List<Pair> { new Pair("Fire", "Water"), new Pair("Water", "Fire") };
        var oneWay = new AbilityController.AbilityCraft { craftName = "OneWay", craftStruct = new List<Pair> { new Pair("Fire", "Water") } };
        var unsorted = Scene.Craft("Unsorted", "Water", "Fire");
        controller.abilityCrafts = new[] { oneWay, unsorted };
        // OneWay has one pair against the graph's two, and Unsorted's pairs come in the other
        // order, so neither matches and the result is empty.
        Assert.Equal(string.Empty, controller.CheckCrafts());
        controller.abilityCrafts = new[] { oneWay, unsorted, Scene.Craft("Steam", "Fire", "Water") };
        Assert.Equal("Steam", controller.CheckCrafts());
    }

    [Fact]
    public void VolumeIsStoredAndRestored()
    {
        var audio = scene.audioController;
        // With nothing stored the scrollbar starts at 0.8, which gives 0 dB; 0.3 below gives -50
        // dB.
        Assert.Equal(0.8f, audio.scrollbar.value);
        Assert.True(audio.audioMixer.GetFloat("Music", out var level));
        Assert.Equal(0f, level, 3);
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("Music"));

        audio.scrollbar.value = 0.3f;
        audio.SetSoundLevel();
        audio.audioMixer.GetFloat("Music", out level);
        Assert.Equal(-50f, level, 3);

        // A new Scene's AudioController reads 0.3 back from PlayerPrefs once a frame has run.
        var later = new Scene().audioController;
        Engine.Frame();
        Assert.Equal(0.3f, later.scrollbar.value);
    }

    [Fact]
    public void FadesChangeOnlyAlpha()
    {
        var button = scene.buttonColorController;
        button.buttonText.color = new Color(0.2f, 0.4f, 0.6f, 0);
        button.buttonImage.color = new Color(0.2f, 0.4f, 0.6f, 0);
        button.FadeIn();
        // The waits bound each fade: fade in is under way at 0.1 s and done by 0.25 s, and fade
        // out is under way at 0.5 s and done by 1.1 s, with red, green and blue kept.
        Engine.Wait(0.1f);
        Assert.InRange(button.buttonImage.color.a, 0.01f, 0.99f);
        Engine.Wait(0.15f);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1), button.buttonText.color);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1), button.buttonImage.color);

        button.FadeOut();
        Engine.Wait(0.5f);
        Assert.InRange(button.buttonText.color.a, 0.01f, 0.99f);
        Engine.Wait(0.6f);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0), button.buttonImage.color);
    }

    [Fact]
    public void ConditionBlockersApplyUnLockWhenTheirCheckPasses()
    {
        var any = new GameObject("Any");
        any.SetActive(false);
        var nonMet = new GameObject("NonMet");
        var nonUnmet = new GameObject("NonUnmet");
        Scene.Blocker(any, ConditionBlocker.CheckType.Any, true, "gotKey", "gotMap");
        Scene.Blocker(nonMet, ConditionBlocker.CheckType.Non, false, "metSage");
        Scene.Blocker(nonUnmet, ConditionBlocker.CheckType.Non, false, "gotMap");

        // With only metSage met, the All blocker still waits for gotKey and Any has neither key.
        // Non on metSage fails and leaves its target active. Non on gotMap passes and applies
        // unLock false, hiding its target.
        DialogeController.conditions.Add("metSage");
        Engine.Frame();
        Assert.False(scene.lockedButton.interactable);
        Assert.False(any.activeSelf);
        Assert.True(nonMet.activeSelf);
        Assert.False(nonUnmet.activeSelf);

        // gotKey completes the All blocker, which makes the button interactable and leaves it
        // active, and meets the Any blocker, which shows its target.
        DialogeController.conditions.Add("gotKey");
        Engine.Frame();
        Assert.True(scene.lockedButton.interactable);
        Assert.True(scene.lockedButton.gameObject.activeSelf);
        Assert.True(any.activeSelf);
    }

    [Fact]
    public void ConditionBlockerRemovesItselfWhenItsTargetIsGone()
    {
        var target = new GameObject("Target");
        var blocker = Scene.Blocker(target, ConditionBlocker.CheckType.All, true, "metSage");
        Object.Destroy(target);
        // One frame after its target is destroyed, the blocker is gone too.
        Engine.Frame();
        Assert.True(blocker == null);
    }

    [Fact]
    public void DialogMenuMakesAnAssetWithADefaultBranch()
    {
        var menu = typeof(DialogeContainer).GetCustomAttribute<CreateAssetMenuAttribute>();
        var dialog = Scene.NewDialog();
        var branch = Assert.Single(dialog.dialogeBranches);
        Assert.Equal("Dialogs", menu.menuName);
        Assert.Equal("Dialog", dialog.name);
        Assert.Equal(DialogeContainer.BranchLinkType.itsEnd, branch.linkType);
        Assert.Empty(branch.answersKeys);
        Assert.Equal(-1, branch.nextBranch);
        Assert.Equal(-1, branch.branchOnBlock);
    }
}
