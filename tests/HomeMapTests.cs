/*
 * Checks the Home and Map scenes. On Home it covers the store and play buttons. On Map it covers
 * the opening scroll with input locked, the bounce of a tapped factory before its scene loads,
 * when the rate-us popup appears, and the Home button's trip through Loading. Each test starts its
 * scene, moves time forward with Host.Frame, Host.Run or WaitFor, then reads objects, static flags
 * and printed log lines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class HomeMapTests : Play
{
    [Fact]
    public void HomeStoreButtonOpensTheMainStoreAndPlayOpensTheMap()
    {
        Start("Home");
        Player.Tap("Canvas/BtnStore");
        // The tap instantiates the store under ShopCanvas.
        var store = Find<MainStoreUI>("Canvas/ShopCanvas/MainStore(Clone)");
        var animator = store.GetComponent<Animator>();
        // One frame passes before StoreUI.showing is read.
        Host.Frame();
        Assert.True(StoreUI.showing);
        Player.Tap("Canvas/ShopCanvas/MainStore(Clone)/BtnClose");
        Assert.Contains("out", animator.triggers);
        // Compared with ==, so Unity's destroyed-object equality applies: the store is gone once
        // the close tap returns.
        Assert.True(store == null);
        Assert.False(StoreUI.showing);
        Player.Tap("Canvas/BtnPlay");
        Assert.True(WaitFor("[scene] Map", 1));
        Host.Frame();
        // Map saw "Home" as the scene left, so it only reset the mark and entered no module.
        Assert.Equal("OtherScene", ForChangeScene.preSceneName);
        Assert.False(Printed("[module]"));
        NoErrors();
    }

    [Fact]
    public void MapScrollsInLockedThenATappedFactoryBouncesAndLoadsIt()
    {
        Start("Map");
        // After 1 s the content sits between x −1024 and −900, and the EventSystem is still off.
        Host.Run(1f);
        var content = Find<RectTransform>("Canvas/ScrollView/Content");
        Assert.InRange(content.anchoredPosition.x, -1024, -900);
        Assert.False(Find<EventSystem>("EventSystem").enabled);
        Player.Tap("Canvas/BtnHome");
        // A Home tap made while the EventSystem is off loads nothing, even 10 s later.
        Host.Run(10f);
        Assert.False(Printed("[scene] Loading"));
        Assert.True(Find<EventSystem>("EventSystem").enabled);
        Assert.InRange(content.anchoredPosition.x, -10, 0);
        Assert.True(Printed("[module] food1.0_select (ads on)"));
        Assert.True(Printed("[sound] Music/Vo/Welcome to the magic candy land"));
        Assert.True(Printed("[sound] Music/Vo/There are five amazing candy factories"));

        Transform ring = GameObject.Find("CandyRing").transform;
        // top records the highest y the ring reaches over the next 15 frames.
        float restY = ring.position.y, top = restY;
        Player.Tap("CandyRing");
        Assert.True(Printed("[sound] Music/Vo/Candy ring"));
        for (int i = 0; i < 15; i++)
        {
            Host.Frame();
            top = Math.Max(top, ring.position.y);
        }
        // The ring rises more than 0.5 above its rest and returns to it, checked to three decimal
        // places.
        Assert.True(top > restY + 0.5f);
        Assert.Equal(restY, ring.position.y, 3);
        // The scene load comes after 1.6 s but within a further 0.5 s. Input stays off in between.
        Host.Run(1.6f);
        Assert.False(Printed("[scene] CandyRing"));
        Assert.False(Find<EventSystem>("EventSystem").enabled);
        Assert.True(WaitFor("[scene] CandyRing", 0.5f));
        NoErrors();
    }

    [Fact]
    public void RateUsPopUpShowsOnEveryThirdPlayAndClosesByItsButton()
    {
        var shownAt = new List<int>();
        // Play 0 leaves the count as Start found it, and each later pass adds one. The popup shows
        // only on passes 3 and 6.
        for (int play = 0; play <= 6; play++)
        {
            if (play > 0) UIManager.instance.playCount++; // as each factory's Start counts a play
            Start("Map");
            Host.Frame();
            if (GameObject.Find("Canvas/RateUsPopUp(Clone)") != null) shownAt.Add(play);
        }
        Assert.Equal(new[] { 3, 6 }, shownAt);
        // Waits 11 s before tapping the popup's close button.
        Host.Run(11f);
        Player.Tap("Canvas/RateUsPopUp(Clone)/bg/BtnClose");
        Assert.Null(GameObject.Find("Canvas/RateUsPopUp(Clone)"));
        NoErrors();
    }

    [Fact]
    public void HomeButtonGoesThroughLoadingBackHome()
    {
        Start("Map");
        // Waits 11 s first, so the Map's opening has finished before Home is tapped.
        Host.Run(11f);
        Player.Tap("Canvas/BtnHome");
        Assert.True(WaitFor("[scene] Loading", 1));
        Assert.False(Printed("[scene] Home"));
        // Loading shows first, and Home follows within 12 s.
        Assert.True(WaitFor("[scene] Home", 12));
        NoErrors();
    }
}
