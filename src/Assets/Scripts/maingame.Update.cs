/*
 * Each frame, the game first credits any pending resource increments whose timers ran out and
 * advances the reward cycle. It then reads mouse or touch input and re-arms the mousedown latch
 * while nothing is pressed. Handling then passes through one panel after another, chosen by the
 * shared extracon string and by panel visibility; handlers that end with return act as modal
 * panels and block every check below them. Each button handler clears mousedown, so a single press
 * triggers at most one action until the button or touch is released. The world clicks come last:
 * the reaper, the chest and the monster.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public partial class maingame : MonoBehaviour
{
    /// <summary>
    /// The order of the checks matters. A modal panel placed higher returns first and hides every
    /// handler below it for that frame.
    /// </summary>
    private void Update()
    {
        if (incres.Count > 0)
        {
            // The loop runs backwards so RemoveAt(i) only shifts entries that have already been
            // visited.
            for (int i = incres.Count - 1; i > -1; i--)
            {
                // Each entry counts down once per frame and is credited when it reaches zero. With
                // ToAdd's default timer of 30, an entry is credited on the 30th Update after it
                // was added.
                incres[i].timer--;
                if (incres[i].timer <= 0)
                {
                    // Only "r0" (resource0) and "r1" (chargestone) are credited; an entry with any
                    // other name is removed without being credited.
                    switch (incres[i].rname)
                    {
                        case "r0":
                            S.resource0 += incres[i].count;
                            discon.AddPop("+" + values.pn(incres[i].count) + "@", "fonto", Color.white, -200, 100, 60, 0.5f);
                            break;
                        case "r1":
                            S.chargestone += incres[i].count;
                            discon.AddPop("+" + values.pn(incres[i].count) + "$", "fonto", Color.white, -200, 100, 60, 0.5f);
                            break;
                    }
                    incres.RemoveAt(i);
                    UpdateDisplay();
                    // While the stone panel is open, it is rebuilt with openstonecon(true) after
                    // every credit.
                    if (extracon == "stone")
                    {
                        openstonecon(true);
                    }
                }
            }
        }
        // Runs every frame before any input handling, so it also runs while a modal panel returns
        // early.
        rewardcycle();

        FTouch[] touchit = null;

        // On mobile, a frame with no touches re-arms the latch and ends the update unless Escape
        // went down this frame. Without a touch, none of the panels or world clicks below are
        // looked at.
        if (Application.isMobilePlatform)
        {
            touchit = touchhandle.Update();
            if (touchit.Length == 0)
            {
                mousedown = true;
                rewardmd = true;
                FutileAspect.ClearTouchDown();
                if (Input.GetKeyDown(KeyCode.Escape) == false)
                {
                    return;
                }
            }
        }
        else
        {
            // On desktop, releasing the button re-arms mousedown and rewardmd. While the button is
            // held, mousedown keeps whatever the last handler set, so holding the button does not
            // repeat an action.
            if (Input.GetMouseButton(0) == false)
            {
                mousedown = true;
                rewardmd = true;
                FutileAspect.ClearTouchDown();
            }
        }


        // GetButton fills this out value, but nothing in this method reads it.
        bool instanthit = false;

        // Help is modal: back or Escape closes it, clears the latch and unpauses, and any other
        // frame does nothing else.
        if (helpcon.isvisible)
        {
            if (helpcon.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
            {
                helpcon.HideAll();
                helpcon.ClearAll();
                mousedown = false;
                helppaused = false;
                return;
            }
            return;
        }
        // openwptrial is called every frame before the trial panel's visibility is tested. If
        // trial mode is off, the panel is cleared and hidden, but its buttons are still tested in
        // the same frame.
        openwptrial();
        if (wptrialcon.isvisible)
        {
            if (wpvalues.istrialmode==false)
            {
                wptrialcon.ClearAll();
                wptrialcon.HideAll();
            }

            if (wptrialcon.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
            {
                wptrialcon.HideAll();
                wptrialcon.ClearAll();
                mousedown = false;
            }

            if (wptrialcon.GetButton("buy", out instanthit, touchit))
            {
                wptrialcon.HideAll();
                wptrialcon.ClearAll();
                mousedown = false;
                // Buy closes the panel, then opens the store purchase through wpvalues.
                wpvalues.OpenStoreBuy();
            }
            return;
        }
        // The "more" panel handles only back or Escape and watch. Other frames fall through, so
        // the handlers below also run while it is open.
        if (extracon == "more")
        {
            if (misccon.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
            {
                extracon = string.Empty;
                misccon.HideAll();
                misccon.ClearAll();
                mousedown = false;
                return;
            }

            if (misccon.GetButton("watch",out instanthit,touchit))
            {
                
                extracon = string.Empty;
                misccon.HideAll();
                misccon.ClearAll();
                mousedown = false;
                WatchVideo();
                return;
            }
        }
        // Save entry is modal. Escape discards the typed text, and Return loads the game from it;
        // both clear the field, disable the canvas and show the HUD panels again. Any other frame
        // returns, so clicks are ignored while typing.
        if (savefield.enabled)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                saveenter.text = string.Empty;
                savefield.enabled = false;
                HpCon.ShowAll();
                topcon.ShowAll();
                skillbar.ShowAll();
                discon.ShowAll();
                return;
            }
            if (Input.GetKeyDown(KeyCode.Return))
            {
                // The text is loaded before it is cleared, because LoadFromString needs the typed
                // string.
                LoadFromString(saveenter.text);
                saveenter.text = string.Empty;
                savefield.enabled = false;
                HpCon.ShowAll();
                topcon.ShowAll();
                skillbar.ShowAll();
                discon.ShowAll();
                return;
            }
            return;
        }
        // The Escape quit prompt exists only in the editor and on mobile; on other players this
        // whole block is skipped.
        if (Application.isEditor == true || Application.isMobilePlatform)
        {
            // Requires no panel to be open, so an Escape meant to close a panel below does not
            // also open the quit prompt.
            if (extracon == string.Empty && Input.GetKeyDown(KeyCode.Escape))
            {
                helppaused = true;
                openquitcon();
                extracon = "quit";
                return;
            }
            if (extracon == "quit")
            {
                if (misccon.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
                {
                    helppaused = false;
                    extracon = string.Empty;
                    misccon.HideAll();
                    misccon.ClearAll();
                    mousedown = false;
                    topcon.ShowAll();
                    skillbar.ShowAll();
                    HpCon.ShowAll();
                    discon.ShowAll();
                    return;
                }
                if (misccon.GetButton("quit",out instanthit,touchit))
                {
                    helppaused = false;
                    extracon = string.Empty;
                    misccon.HideAll();
                    misccon.ClearAll();
                    topcon.ShowAll();
                    skillbar.ShowAll();
                    HpCon.ShowAll();
                    discon.ShowAll();
                    // The game is saved with savegame(false) before Application.Quit is called.
                    savegame(false);
                    mousedown = false;
                    Application.Quit();
                    return;
                }
                return;
            }
        }
        // Delete confirmation: timeScale was set to 0 when it opened, so both answers set it back
        // to 1.
        if (extracon == "harddel")
        {
            if (diecon.GetButton("no",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
            {
                // "No" returns to the menu and shows its buttons again.
                extracon = "menu";
                diecon.ClearAll();
                diecon.HideAll();
                misccon.ShowAll();
                Time.timeScale = 1;
                return;
            }
            if (diecon.GetButton("yes",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
            {
                Time.timeScale = 1;
                // "Yes" overwrites the "save" pref with "del", saves the prefs and reloads level
                // 0; the host turns that reload into a full Rebuild.
                PlayerPrefs.SetString("save", "del");
                PlayerPrefs.Save();
                Application.LoadLevel(0);
                return;
            }
            return;
        }
        // Every menu button needs the latch armed. The block always returns, so nothing below runs
        // while the menu is open.
        if (extracon == "menu")
        {
            if (mousedown)
            {
                if (misccon.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
                {
                    extracon = string.Empty;
                    misccon.HideAll();
                    misccon.ClearAll();
                    mousedown = false;
                    topcon.ShowAll();
                    HpCon.ShowAll();
                    topcon.ShowAll();
                    skillbar.ShowAll();
                    discon.ShowAll();
                }
                if (misccon.GetButton("save",out instanthit,touchit))
                {
                    // A save is made with savegame(true), and a popup reports that the data was
                    // copied to the clipboard; the host's "clipboard" command shows the system
                    // copy buffer.
                    savegame(true);

                    mousedown = false;
                    misccon.AddPop("Save data copied to clipboard", "fonto", Color.cyan, 0, -300, 120, 0.5f);
                    playsound(3);
                }
                // Load enables the save canvas and focuses its input field, then clears extracon.
                // From the next frame, the save-entry block near the top handles the input.
                if (misccon.GetButton("load",out instanthit,touchit))
                {
                    mousedown = false;
                    topcon.isvisible = true;
                    savefield.enabled = true;
                    misccon.HideAll();
                    misccon.ClearAll();
                    extracon = string.Empty;
                    saveenter.Select();
                    return;
                }
                // Music and sound toggles flip the saved flag and apply it straight away.
                if (misccon.GetButton("music",out instanthit,touchit))
                {
                    mousedown = false;
                    S.musicon = !S.musicon;
                    setmusic();
                }
                if (misccon.GetButton("sound",out instanthit,touchit))
                {
                    mousedown = false;
                    S.soundon = !S.soundon;
                    setsounds();
                }
                // Delete hides the menu, opens the confirmation, pauses game time with timeScale 0
                // and switches to "harddel".
                if (misccon.GetButton("delete",out instanthit,touchit))
                {
                    misccon.HideAll();
                    mousedown = false;
                    openhardel();
                    Time.timeScale = 0;
                    extracon = "harddel";
                    return;
                }
                if (misccon.GetButton("quit",out instanthit,touchit))
                {
                    misccon.ClearAll();
                    openquitcon();
                    return;
                }
                // Rate and buy buttons are tested only on mobile players: Windows Phone gets both
                // through wpvalues, and Android gets rate, which opens a store page.
                if (Application.isMobilePlatform)
                {
                    if (Application.platform == RuntimePlatform.WP8Player)
                    {
                        if (misccon.GetButton("rate",out instanthit,touchit))
                        {
                            mousedown = false;
                            wpvalues.OpenStoreRate();
                        }
                        if (misccon.GetButton("buy",out instanthit,touchit))
                        {
                            mousedown = false;
                            wpvalues.OpenStoreBuy();
                        }
                    }
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (misccon.GetButton("rate",out instanthit,touchit))
                        {
                            mousedown = false;
                            Application.OpenURL("market://details?id=com.calteren.BrazenClicker");
                        }
                    }
                }
            }
            return;
        }
        // Disperse confirmation: reset applies UseDisperse and closes, and back or Escape just
        // closes. The block always returns.
        if (extracon == "dp")
        {
            if (misccon.GetButton("reset",out instanthit,touchit))
            {
                UseDisperse();
                extracon = string.Empty;
                misccon.ClearAll();
                misccon.HideAll();
            }
            if (misccon.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
            {
                extracon = string.Empty;
                misccon.ClearAll();
                misccon.HideAll();
            }
            return;
        }
        // hoverskill is recomputed every frame as the index of the hovered skill slot, or -1 for
        // none; hover is only tracked on desktop.
        if (skillbar.isvisible && S.activechars.Count > 0)
        {
            hoverskill = -1;
            for (int i = 0; i < S.activechars.Count; i++)
            {
                if (Application.isMobilePlatform == false)
                {
                    if (skillbar.GenMo("ab" + i) == true)
                    {
                        hoverskill = i;
                    }
                }
                // A skill fires only when its cooldown has run out and the latch is armed. Slots
                // 0–3 can also be fired with the number-row keys 1–4.
                if (S.gamechars[S.activechars[i]].activecdremain <= 0 && mousedown == true)
                {

                    if (skillbar.GetButton("ab" + i,out instanthit,touchit) || (Input.GetKeyDown(KeyCode.Alpha1) && i == 0) || (Input.GetKeyDown(KeyCode.Alpha2) && i == 1) || (Input.GetKeyDown(KeyCode.Alpha3) && i == 2) || (Input.GetKeyDown(KeyCode.Alpha4) && i == 3))
                    {
                        
                        // The cooldown is restarted from ActiveCdMax before useskill runs, and the
                        // button is then turned off.
                        S.gamechars[S.activechars[i]].activecdremain = S.gamechars[S.activechars[i]].ActiveCdMax;
                        useskill(S.gamechars[S.activechars[i]]);
                        skillbar.TurnOffB("ab" + i);
                    }
                }
            }

            // On desktop, the hovered skill's text is shown in the tooltip panel, and the tooltip
            // is hidden when nothing is hovered.
            if (Application.isMobilePlatform == false)
            {
                if (hoverskill > -1)
                {
                    abmocon.SetMoveText("text", S.gamechars[S.activechars[hoverskill]].ActiveTextDur, false, false);
                    abmocon.ShowAll();
                }
                else
                {
                    abmocon.HideAll();
                }
            }
        }
        // Top-bar buttons work only when no panel is open and the latch is armed. Each one names
        // its panel in extracon, builds it, hides parts of the HUD and clears the latch.
        if (topcon.isvisible && extracon == string.Empty && mousedown == true)
        {
            if (topcon.GetButton("crystal",out instanthit,touchit))
            {
                extracon = "stone";
                makeugcon();
                topcon.HideAll();
                openstonecon(false);
                skillbar.HideAll();
                mousedown = false;
            }
            if (topcon.GetButton("hero",out instanthit,touchit))
            {
                extracon = "herobuy";
                topcon.HideAll();
                createrec();
                OpenHero();
                mousedown = false;
            }
            if (topcon.GetButton("heroup",out instanthit,touchit))
            {
                extracon = "heroupgrade";
                topcon.HideAll();
                ShowHeroUpgrades();
                mousedown = false;
            }
            if (topcon.GetButton("party",out instanthit,touchit))
            {
                extracon = "party";
                createparty();
                topcon.HideAll();
                openparty(-1);
                mousedown = false;
            }
            if (topcon.GetButton("disperse",out instanthit,touchit))
            {
                OpenDisperse();
                mousedown = false;
            }
            if (topcon.GetButton("reward",out instanthit,touchit))
            {
                extracon = "reward";
                openrewards();
                mousedown = false;
            }
            if (topcon.GetButton("system",out instanthit,touchit))
            {
                // System builds the menu and sets extracon to "menu", so the menu's own block
                // handles it from the next frame.
                makemmcon();
                extracon = "menu";
                mousedown = false;
            }
            // The "more" button belongs to the discon panel but is tested here with the top-bar
            // buttons.
            if (discon.GetButton("more",out instanthit,touchit))
            {
                openmorecon(true);
                extracon = "more";
                mousedown = false;
            }
        }
        // Stone panel: the purchase buttons buy buyamount upgrades, then rebuild the panel and
        // refresh the display.
        if (extracon == "stone" && mousedown == true)
        {
            if (misccon.GetButton("buyclick1",out instanthit,touchit))
            {
                S.UpgradeClick(buyamount);
                openstonecon(false);
                UpdateDisplay();
                mousedown = false;
            }
            if (misccon.GetButton("buyauto1",out instanthit,touchit))
            {
                S.UpgradeAuto(buyamount);
                openstonecon(false);
                UpdateDisplay();
                mousedown = false;
            }
            if (misccon.GetButton("buymax",out instanthit,touchit))
            {
                // Buy max repeats single auto upgrades while resource0 still covers AutoCost(1).
                while (S.resource0 >= S.AutoCost(1))
                {
                    S.UpgradeAuto(1);
                }
                openstonecon(false);
                UpdateDisplay();
                mousedown = false;
            }
            // On desktop, the amount snaps back to 1 on any frame where it is 10 or more and no
            // shift or control key is held. Holding shift sets 10 and holding control sets 50, so
            // those amounts last only while the key is down. For example, when shift is released,
            // buyamount goes from 10 back to 1 on the next frame.
            if (misccon.GetButton("setbuy1",out instanthit,touchit) || (buyamount >= 10 && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.LeftControl) && !Application.isMobilePlatform && !Input.GetKey(KeyCode.RightShift) && !Input.GetKey(KeyCode.RightControl)))
            {
                misccon.ClearBTag("buy");
                misccon.SelectBut("setbuy1");
                misccon.SetButtonPicture("buyclick1", "buybut");
                misccon.SetButtonPicture("buyauto1", "buybut");
                buyamount = 1;
                openstonecon(false);
                mousedown = false;
            }
            if (misccon.GetButton("setbuy10",out instanthit,touchit) || Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
            {
                misccon.ClearBTag("buy");
                misccon.SelectBut("setbuy10");
                misccon.SetButtonPicture("buyclick1", "buy10x");
                misccon.SetButtonPicture("buyauto1", "buy10x");
                buyamount = 10;
                openstonecon(false);
                mousedown = false;
            }
            if (misccon.GetButton("setbuy50",out instanthit,touchit) || Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
            {
                misccon.ClearBTag("buy");
                misccon.SelectBut("setbuy50");
                misccon.SetButtonPicture("buyclick1", "buy50x");
                misccon.SetButtonPicture("buyauto1", "buy50x");
                buyamount = 50;
                openstonecon(false);
                mousedown = false;
            }
            if (misccon.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
            {
                extracon = string.Empty;
                misccon.ClearAll();
                mousedown = false;
                misccon.HideAll();
                topcon.ShowAll();
                skillbar.ShowAll();
            }
        }
        if (extracon == "herobuy" && mousedown == true)
        {
            // Closing is deferred until after the hero buttons, so a purchase and the panel
            // closing happen in the same frame.
            var toexit = false;
            if (misccon.GetButton("help",out instanthit,touchit))
            {
                addherokey();
                misccon.HideB("help");
                mousedown = false;
            }
            if (misccon.GetButton("buy",out instanthit,touchit))
            {
                // The selected hero is bought, and the selection is reset to -1.
                S.BuyHero(buyherosel);
                buyherosel = -1;
                toexit = true;
                mousedown = false;
            }
            if (misccon.GetButton("reroll",out instanthit,touchit))
            {
                S.heroreroll();
                OpenHero();
                mousedown = false;
            }
            // One "h" button per offered hero: clicking one records that hero's index for Buy,
            // opens its info, and highlights only this button by clearing the whole "h" tag first.
            for (int i = 0; i < S.herotobuy.Count; i++)
            {
                if (misccon.GetButton("h" + i,out instanthit,touchit))
                {
                    buyherosel = S.herotobuy[i];
                    openheroinfo(S.gamechars[S.herotobuy[i]]);
                    mousedown = false;
                    misccon.ClearBTag("h");
                    misccon.SelectBut("h" + i);
                }
            }
            if (misccon.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape) || toexit == true)
            {
                extracon = string.Empty;
                misccon.HideAll();
                misccon.ClearAll();
                skillbar.ShowAll();
                HpCon.ShowAll();
                discon.ShowAll();
                topcon.ShowAll();
                mousedown = false;
            }
        }
        if (extracon == "heroupgrade")
        {
            // Control or the range button cycles herouplayerbuy 0 → 1 → 2 → 0, which chooses the
            // three step sizes: 1/10/50, then 500/5000/25k, then 250k/500k/1m. The control key
            // works even while the latch is cleared.
            if (heroupsel > -1)
            {
                if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
                {
                    herouplayerbuy += 1;
                    if (herouplayerbuy > 2)
                    {
                        herouplayerbuy = 0;
                    }
                    herupclick(heroupsel);
                }
                if (mousedown)
                {
                    if (misccon.GetButton("mrange",out instanthit,touchit))
                    {
                        herouplayerbuy += 1;
                        if (herouplayerbuy > 2)
                        {
                            herouplayerbuy = 0;
                        }
                        herupclick(heroupsel);
                        mousedown = false;
                    }
                }
            }

            if (mousedown)
            {
                if (misccon.GetButton("x",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
                {
                    mousedown = false;
                    extracon = string.Empty;
                    misccon.ClearAll();
                    misccon.HideAll();
                    skillbar.ShowAll();
                    discon.ShowAll();
                    HpCon.ShowAll();
                    topcon.ShowAll();
                    heroupsel = -1;
                }
            }

            if (mousedown)
            {
                // Hovering a bought hero's portrait highlights it: green while it can still level,
                // white when not hovered, gray at maximum level either way.
                for (int i = 0; i < S.gamechars.Count; i++)
                {
                    if (S.gamechars[i].isbought)
                    {
                        if (misccon.GenMo("charb" + i))
                        {
                            misccon.SelectBut("char" + i);
                            if (S.gamechars[i].passivelevel < S.gamechars[i].maxpassivelevel)
                            {
                                misccon.setMcolor("cport" + i, Color.green);
                            }
                            else
                            {
                                misccon.setMcolor("cport" + i, Color.gray);
                            }
                        }
                        else
                        {
                            misccon.SelectBut("char" + i, false);
                            if (S.gamechars[i].passivelevel < S.gamechars[i].maxpassivelevel)
                            {
                                misccon.setMcolor("cport" + i, Color.white);
                            }
                            else
                            {
                                misccon.setMcolor("cport" + i, Color.gray);
                            }
                        }

                        if (misccon.GetButton("charb" + i,out instanthit,touchit))
                        {
                            mousedown = false;
                            herupclick(i);
                        }
                    }
                }
            }
            // The DPS preview is rebuilt only when herupisdirty is set. Each preview spends the
            // cost and adds the levels on the live hero, reads AllDps, then puts back the saved
            // level and chargestone. The game state is therefore unchanged afterwards. For
            // example, in mode 0 the +1, +10 and +50 previews each start from the same tlevel and
            // tstone.
            if (heroupsel > -1)
            {
                if (S.gamechars[heroupsel].passivelevel < S.gamechars[heroupsel].maxpassivelevel)
                {
                    if (herupisdirty)
                    {
                        // Both startdps and dps are taken before any change; each preview line is
                        // green only when it beats startdps.
                        var startdps = S.AllDps();
                        var tlevel = S.gamechars[heroupsel].passivelevel;
                        var tstone = S.chargestone;
                        double dps = S.AllDps();
                        misccon.SetMoveText("dps", "DPS now: " + values.pn(dps), true, false);
                        if (herouplayerbuy == 0)
                        {
                            S.chargestone -= costof1;
                            S.gamechars[heroupsel].passivelevel += 1;
                            dps = S.AllDps();
                            misccon.SetMoveText("dps1", "DPS after 1: " + values.pn(dps), true, false);
                            if (dps > startdps)
                            {
                                misccon.setMcolor("dps1", Color.green);
                            }
                            else
                            {
                                misccon.setMcolor("dps1", Color.gray);
                            }
                            S.gamechars[heroupsel].passivelevel = tlevel;
                            S.chargestone = tstone;
                            S.chargestone -= costof10;
                            S.gamechars[heroupsel].passivelevel += 10;
                            dps = S.AllDps();
                            misccon.SetMoveText("dps2", "DPS after 10: " + values.pn(dps), true, false);
                            if (dps > startdps)
                            {
                                misccon.setMcolor("dps2", Color.green);
                            }
                            else
                            {
                                misccon.setMcolor("dps2", Color.gray);
                            }
                            S.gamechars[heroupsel].passivelevel = tlevel;
                            S.chargestone = tstone;
                            S.chargestone -= costof50;
                            S.gamechars[heroupsel].passivelevel += 50;
                            dps = S.AllDps();
                            misccon.SetMoveText("dps3", "DPS after 50: " + values.pn(dps), true, false);
                            if (dps > startdps)
                            {
                                misccon.setMcolor("dps3", Color.green);
                            }
                            else
                            {
                                misccon.setMcolor("dps3", Color.gray);
                            }
                            S.gamechars[heroupsel].passivelevel = tlevel;
                            S.chargestone = tstone;
                        }
                        if (herouplayerbuy == 1)
                        {
                            S.chargestone -= costof500;
                            S.gamechars[heroupsel].passivelevel += 500;
                            dps = S.AllDps();
                            misccon.SetMoveText("dps1", "DPS after 500: " + values.pn(dps), true, false);
                            if (dps > startdps)
                            {
                                misccon.setMcolor("dps1", Color.green);
                            }
                            else
                            {
                                misccon.setMcolor("dps1", Color.gray);
                            }
                            S.gamechars[heroupsel].passivelevel = tlevel;
                            S.chargestone = tstone;
                            S.chargestone -= costof5000;
                            S.gamechars[heroupsel].passivelevel += 5000;
                            dps = S.AllDps();
                            misccon.SetMoveText("dps2", "DPS after 5000: " + values.pn(dps), true, false);
                            if (dps > startdps)
                            {
                                misccon.setMcolor("dps2", Color.green);
                            }
                            else
                            {
                                misccon.setMcolor("dps2", Color.gray);
                            }
                            S.gamechars[heroupsel].passivelevel = tlevel;
                            S.chargestone = tstone;
                            S.chargestone -= costof25k;
                            S.gamechars[heroupsel].passivelevel += 25000;
                            dps = S.AllDps();
                            misccon.SetMoveText("dps3", "DPS after 25k: " + values.pn(dps), true, false);
                            if (dps > startdps)
                            {
                                misccon.setMcolor("dps3", Color.green);
                            }
                            else
                            {
                                misccon.setMcolor("dps3", Color.gray);
                            }
                            S.gamechars[heroupsel].passivelevel = tlevel;
                            S.chargestone = tstone;
                        }
                        if (herouplayerbuy == 2)
                        {
                            S.chargestone -= costof250k;
                            S.gamechars[heroupsel].passivelevel += 250000;
                            dps = S.AllDps();
                            misccon.SetMoveText("dps1", "DPS after 250k: " + values.pn(dps), true, false);
                            if (dps > startdps)
                            {
                                misccon.setMcolor("dps1", Color.green);
                            }
                            else
                            {
                                misccon.setMcolor("dps1", Color.gray);
                            }
                            S.gamechars[heroupsel].passivelevel = tlevel;
                            S.chargestone = tstone;
                            S.chargestone -= costof500k;
                            S.gamechars[heroupsel].passivelevel += 500000;
                            dps = S.AllDps();
                            misccon.SetMoveText("dps2", "DPS after 500k: " + values.pn(dps), true, false);
                            if (dps > startdps)
                            {
                                misccon.setMcolor("dps2", Color.green);
                            }
                            else
                            {
                                misccon.setMcolor("dps2", Color.gray);
                            }
                            S.gamechars[heroupsel].passivelevel = tlevel;
                            S.chargestone = tstone;
                            S.chargestone -= costof1m;
                            S.gamechars[heroupsel].passivelevel += 1000000;
                            dps = S.AllDps();
                            misccon.SetMoveText("dps3", "DPS after 1m: " + values.pn(dps), true, false);
                            if (dps > startdps)
                            {
                                misccon.setMcolor("dps3", Color.green);
                            }
                            else
                            {
                                misccon.setMcolor("dps3", Color.gray);
                            }
                            S.gamechars[heroupsel].passivelevel = tlevel;
                            S.chargestone = tstone;
                        }
                        herupisdirty = false;
                    }
                }
                else
                {
                    // At maximum level, all four DPS lines are hidden instead of previewed.
                    misccon.HideM("dps");
                    misccon.HideM("dps1");
                    misccon.HideM("dps2");
                    misccon.HideM("dps3");
                }
            }
            // Each buy button for the current mode spends its cost, adds it to spentonpassive,
            // raises the level by its step, refreshes the panel through herupclick and updates
            // hero-spending rewards.
            if (heroupsel > -1 && mousedown)
            {
                if (herouplayerbuy == 0)
                {
                    if (misccon.GetButton("buy1",out instanthit,touchit))
                    {
                        mousedown = false;
                        S.chargestone -= costof1;
                        S.gamechars[heroupsel].spentonpassive += costof1;
                        S.gamechars[heroupsel].passivelevel += 1;
                        herupclick(heroupsel);
                        UpdateDisplay();
                        S.HeroSpentRewards();
                    }
                    if (misccon.GetButton("buy2",out instanthit,touchit))
                    {
                        mousedown = false;
                        S.chargestone -= costof10;
                        S.gamechars[heroupsel].spentonpassive += costof10;
                        S.gamechars[heroupsel].passivelevel += 10;
                        herupclick(heroupsel);
                        S.HeroSpentRewards();
                    }
                    if (misccon.GetButton("buy3",out instanthit,touchit))
                    {
                        mousedown = false;
                        S.chargestone -= costof50;
                        S.gamechars[heroupsel].spentonpassive += costof50;
                        S.gamechars[heroupsel].passivelevel += 50;
                        herupclick(heroupsel);
                        S.HeroSpentRewards();
                    }
                }
                if (herouplayerbuy == 1)
                {
                    if (misccon.GetButton("buy500",out instanthit,touchit))
                    {
                        mousedown = false;
                        S.chargestone -= costof500;
                        S.gamechars[heroupsel].spentonpassive += costof500;
                        S.gamechars[heroupsel].passivelevel += 500;
                        herupclick(heroupsel);
                        S.HeroSpentRewards();
                    }
                    if (misccon.GetButton("buy5000",out instanthit,touchit))
                    {
                        mousedown = false;
                        S.chargestone -= costof5000;
                        S.gamechars[heroupsel].spentonpassive += costof5000;
                        S.gamechars[heroupsel].passivelevel += 5000;
                        herupclick(heroupsel);
                        S.HeroSpentRewards();
                    }
                    if (misccon.GetButton("buy25k",out instanthit,touchit))
                    {
                        mousedown = false;
                        S.chargestone -= costof25k;
                        S.gamechars[heroupsel].spentonpassive += costof25k;
                        S.gamechars[heroupsel].passivelevel += 25000;
                        herupclick(heroupsel);
                        S.HeroSpentRewards();
                    }
                }
                if (herouplayerbuy == 2)
                {
                    if (misccon.GetButton("buy250k",out instanthit,touchit))
                    {
                        mousedown = false;
                        S.chargestone -= costof250k;
                        S.gamechars[heroupsel].spentonpassive += costof250k;
                        S.gamechars[heroupsel].passivelevel += 250000;
                        herupclick(heroupsel);
                        S.HeroSpentRewards();
                    }
                    if (misccon.GetButton("buy500k",out instanthit,touchit))
                    {
                        mousedown = false;
                        S.chargestone -= costof500k;
                        S.gamechars[heroupsel].spentonpassive += costof500k;
                        S.gamechars[heroupsel].passivelevel += 500000;
                        herupclick(heroupsel);
                        S.HeroSpentRewards();
                    }
                    if (misccon.GetButton("buy1m",out instanthit,touchit))
                    {
                        mousedown = false;
                        S.chargestone -= costof1m;
                        S.gamechars[heroupsel].spentonpassive += costof1m;
                        S.gamechars[heroupsel].passivelevel += 1000000;
                        herupclick(heroupsel);
                        S.HeroSpentRewards();
                    }
                }
            }


            // Reset is tested without the latch. It opens the reset confirmation and switches to
            // "rhero".
            if (misccon.GetButton("reset",out instanthit,touchit))
            {
                openhreset();
                mousedown = false;
                extracon = "rhero";
            }
        }
        // Hero reset confirmation: back returns to the upgrade panel; reset calls resetheroes and
        // shows the HUD again.
        if (extracon == "rhero")
        {
            if (misccon2.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
            {
                mousedown = false;
                extracon = "heroupgrade";
                misccon2.ClearAll();
                misccon2.HideAll();
            }
            if (misccon2.GetButton("reset",out instanthit,touchit))
            {
                resetheroes();
                skillbar.ShowAll();
                discon.ShowAll();
                HpCon.ShowAll();
                topcon.ShowAll();
            }
        }

        // Party screen. When heroupsel is not i, clicking a bought hero calls openparty(i). When
        // heroupsel equals i, the click toggles that hero's membership in activechars.
        if (extracon == "party")
        {
            if (mousedown)
            {
                if (misccon.GetButton("x",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
                {
                    mousedown = false;
                    extracon = string.Empty;
                    misccon.HideAll();
                    misccon.ClearAll();
                    skillbar.ShowAll();
                    discon.ShowAll();
                    HpCon.ShowAll();
                    topcon.ShowAll();
                    heroupsel = -1;
                }
            }
            for (int i = 0; i < S.gamechars.Count; i++)
            {
                if (mousedown)
                {
                    if (misccon.GenMo("charb" + i))
                    {
                        misccon.SelectBut("char" + i);
                        misccon.setMcolor("cport" + i, Color.green);
                    }
                    else
                    {
                        misccon.SelectBut("char" + i, false);
                        misccon.setMcolor("cport" + i, Color.white);
                    }

                    if (misccon.GetButton("charb" + i,out instanthit,touchit))
                    {
                        mousedown = false;
                        if (S.gamechars[i].isbought)
                        {
                            if (heroupsel != i)
                            {
                                openparty(i);
                            }
                            else if (S.activechars.Contains(i))
                            {
                                S.activechars.Remove(i);
                                SetActiveHeroes();
                                openparty(i);
                            }
                            else if (S.activechars.Count < 4)
                            {
                                S.activechars.Add(i);
                                openparty(i);
                                SetActiveHeroes();
                                if (S.gamechars[i].activecdremain < 600)
                                {
                                    S.gamechars[i].activecdremain = 600;
                                }
                            }
                        }
                    }
                }
            }
        }


        // Reward pages: back closes the panel and item switches to the item view. After that, any
        // held press or touch turns the page.
        if (extracon == "reward")
        {
            if (mousedown)
            {
                if (misccon.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
                {
                    mousedown = false;
                    extracon = string.Empty;
                    misccon.ClearAll();
                    misccon.HideAll();
                    skillbar.ShowAll();
                    discon.ShowAll();
                    HpCon.ShowAll();
                    topcon.ShowAll();
                }

                if (misccon.GetButton("item",out instanthit,touchit))
                {
                    mousedown = false;
                    openrewardsitem();
                    return;
                }
            }

            if (mousedown)
            {
                if (Input.GetMouseButton(0) || (touchit != null && touchit.Length > 0))
                {
                    mousedown = false;
                    // Pages 1–6 match rscroll 0–5. Each turn shifts the "r" tag by -1280. After
                    // the sixth page, rscroll wraps to 0 and the tag moves back by 1280 × 5 =
                    // 6400, returning to the first page.
                    rscroll += 1;
                    if (rscroll < 6)
                    {
                        misccon.SetTargetTag("r",-1280,0,1,true);
                    }
                    else
                    {
                        rscroll = 0;
                        misccon.SetTargetTag("r",1280*5,0,1,true);
                    }

                    misccon.SetMoveText("page", "Page " + (rscroll + 1) + " / 6",false,false);
                }
            }
            // The reward view always returns, so world clicks below are blocked while it is open.
            return;
        }
        // Item rewards view: back closes it, and reward switches back to the reward pages.
        if (extracon == "rewarditems" && mousedown == true)
        {
            if (misccon.GetButton("back",out instanthit,touchit) || Input.GetKeyDown(KeyCode.Escape))
            {
                mousedown = false;
                extracon = string.Empty;
                misccon.ClearAll();
                misccon.HideAll();
                skillbar.ShowAll();
                discon.ShowAll();
                HpCon.ShowAll();
                topcon.ShowAll();
            }

            if (misccon.GetButton("reward",out instanthit,touchit))
            {
                mousedown = false;
                openrewards();
                return;
            }
        }





        // While the reaper is up, a press casts a ray from the mouse (or the first touch on
        // mobile) up to 100 units, against layer 10 only (mask 1024 = 1 << 10).
        if (goldscoopup && mousedown)
        {
            if ((Application.isMobilePlatform == false && Input.GetMouseButton(0)) || (Application.isMobilePlatform && touchit.Length >= 1))
            {

                Ray checkray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Application.isMobilePlatform)
                {
                    checkray = Camera.main.ScreenPointToRay(Input.touches[0].position);
                }
                if (Physics.Raycast(checkray, 100f, 1024))
                {
                    // Each hit costs one goldscoophp, and the reaper is killed once it reaches 0;
                    // the hit animation and click counters still run on that final hit.
                    goldscoophp -= 1;
                    if (goldscoophp <= 0)
                    {
                        killgold();
                    }
                    goldic.Hitme();
                    mousedown = false;
                    S.clickedforever += 1;
                    S.clickrewards();
                }
            }
        }


        // Opening the chest requires cheststatus 0. The status is set to 1 before the coroutine
        // starts, so a second press cannot start it again.
        if (cheststatus == 0 && mousedown == true && discon.GetButton("c", out instanthit, touchit))
        {

            mousedown = false;
            cheststatus = 1;
            StartCoroutine("ChestOpen");
        }
        // Clicking the monster requires newmtimer to have run down to 0 or below.
        if (mousedown == true && newmtimer <= 0 && discon.GetButton("m", out instanthit, touchit))
        {
            mousedown = false;
            ClickEnemy();
        }
    }
}
