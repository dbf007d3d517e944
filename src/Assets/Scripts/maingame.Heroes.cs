/*
 * Gives the main game controller its hero features: it encrypts and decrypts save text, counts
 * down skill timers and cooldowns each tick, places the party heroes and fills the skill bar, and
 * applies each hero's active skill. It also builds and fills the recruit screen and the hero
 * upgrade grid. SkillTick consumes the running-skill list that useskill fills. The recruit and
 * upgrade screens both replace the shared misccon controller, so a screen's fill methods only find
 * the tags that its own builder created. Both screens hide the skill bar, HP and other controllers
 * while they are open.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;
using System.IO;
using UnityEngine.UI;

public partial class maingame : MonoBehaviour {
    #region SAVE
    /// <summary>
    /// Turns text into Base64 AES-CBC ciphertext. The 32-byte key comes from PBKDF2 over
    /// PasswordHash and SaltKey, and the IV is the ASCII bytes of VIKey. The IV must be one block
    /// long (16 bytes at the default block size), or CreateEncryptor throws. Zero padding fills the
    /// last block, so 20 UTF-8 bytes become 32 cipher bytes and 44 Base64 characters.
    /// </summary>
    public static string Encrypt(string plainText) {
        var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        var keyBytes = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(256 / 8);
        var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };
        var encryptor = symmetricKey.CreateEncryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
        byte[] cipherTextBytes;
        using (var memoryStream = new MemoryStream()) {
            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write)) {
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                // Writes the last, zero-filled block, so ToArray below sees all of the ciphertext.
                cryptoStream.FlushFinalBlock();
                cipherTextBytes = memoryStream.ToArray();
                cryptoStream.Close();
            }
            memoryStream.Close();
        }
        return Convert.ToBase64String(cipherTextBytes);
    }
    /// <summary>
    /// Reverses Encrypt with the same derived key and IV. Padding is None because Encrypt pads with
    /// zeros, which have no length marker to strip. The trailing '\0' characters are trimmed from
    /// the text afterwards, so plaintext that itself ends in '\0' comes back without them.
    /// </summary>
    public static string Decrypt(string encryptedText) {
        var cipherTextBytes = Convert.FromBase64String(encryptedText);
        var keyBytes = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(256 / 8);
        var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.None };
        var decryptor = symmetricKey.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
        var memoryStream = new MemoryStream(cipherTextBytes);
        var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
        // Without padding the plaintext is never longer than the ciphertext, so a buffer of that
        // size is enough; only decryptedByteCount bytes of it are decoded.
        byte[] plainTextBytes = new byte[cipherTextBytes.Length];
        int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
        memoryStream.Close();
        cryptoStream.Close();
        return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
    }
    #endregion

    #region SKILLTICKERS
    /// <summary>
    /// Advances every timer by one step. Running skills lose one second each, hero cooldowns count
    /// down until they stop at -1 (0 means ready), barryguardtick stops at -1 and
    /// trevorspreestarted stops at 0. With anddisplay false, only the counters change.
    /// </summary>
    private void SkillTick(bool anddisplay = true) {
        if (helppaused) { return; } //so they don't go off during a pause
        // Runs backwards so that RemoveAt does not shift an unvisited entry into the current
        // index. A skill with activeseconds 1 reaches 0 on this tick and is removed.
        for (int i = skillsup.Count - 1; i > -1; i--) {
            skillsup[i].activeseconds -= 1;
            if (skillsup[i].activeseconds <= 0) {
                // The "seb" skill calls NewMonsterHp both when it starts (in useskill) and when it
                // ends here.
                if (skillsup[i].name == "seb") { S.NewMonsterHp(); }
                skillsup.RemoveAt(i);
            }
        }
        for (int x = 0;x<S.gamechars.Count; x++) {
            if (S.gamechars[x].activecdremain > -1) {
                S.gamechars[x].activecdremain -= 1;
            }
        }
        if (barryguardtick > -1) {barryguardtick -= 1; }
        if (trevorspreestarted > 0) { trevorspreestarted -= 1; }
        if (anddisplay) {
            for (int i = 0; i < S.activechars.Count; i++) {
                // Lights a slot's button on the tick its cooldown reaches 0, even while the bar is
                // hidden.
                if (S.gamechars[S.activechars[i]].activecdremain == 0) {
                    skillbar.TurnOnB("ab" + i);
                }
            }
            if (S.activechars.Count == 0) { skillbar.HideM("title"); } else { skillbar.ShowM("title"); }
            // Full refresh only while the bar is visible: each button is enabled or disabled by
            // its cooldown, and a hero whose skill is running shows its remaining seconds, such as
            // "Name(12)".
            if (skillbar.isvisible) {
                if (S.activechars.Count > 0) {
                    for (int i = 0; i < S.activechars.Count; i++) {
                        if (S.gamechars[S.activechars[i]].activecdremain <= 0) {
                            skillbar.TurnOnB("ab" + i);
                        } else {
                            skillbar.TurnOffB("ab" + i);
                        }
                        skillbar.SetMoveText("cd" + i, S.gamechars[S.activechars[i]].activetextcd);

                        usedskill running = skillsup.Find(y => y.name == S.gamechars[S.activechars[i]].internalname);
                        if (running != null) {
                            string temptext = S.gamechars[S.activechars[i]].activename + "(" + running.activeseconds + ")";
                            skillbar.SetButtonText("ab" + i,temptext );
                        } else {
                            skillbar.SetButtonText("ab" + i, S.gamechars[S.activechars[i]].activename);
                        }
                    }
                }
            }
        }
    }
    #endregion


    #region NEXUS
    /// <summary>
    /// Hides every hero model, then shows one per party member in party order. Each is found by
    /// matching mychartype to the member's internalname and dropped at the stand spot of the same
    /// index. Find throws if no model matches, and herostandspot needs at least as many entries as
    /// there are party members.
    /// </summary>
    public void SetActiveHeroes() {
        foreach (igchar2 u in shownchars) {
            u.heroturnoff();
            u.transform.parent.gameObject.SetActive(false);
        }
        for (int i = 0; i < S.activechars.Count; i++) {
            igchar2 hero = shownchars.Find(x => x.mychartype == S.gamechars[S.activechars[i]].internalname);
            hero.transform.parent.gameObject.SetActive(true);
            hero.NewMapFall(herostandspot[i].position);
            hero.heroturnon();
        }
        // The skill bar has four fixed slots, ab0 to ab3 with cooldown labels cd0 to cd3. Slots
        // past the party size are hidden, and party members past the fourth get no slot.
        for (int z = 0; z < 4; z++) {
            if (z < S.activechars.Count) {
                skillbar.SetButtonPicture("ab" + z, "icon" + S.gamechars[S.activechars[z]].internalname, "icon" + S.gamechars[S.activechars[z]].internalname, false);
                skillbar.SetButtonText("ab" + z, S.gamechars[S.activechars[z]].activename);
                skillbar.ShowM("cd" + z, string.Empty);
                skillbar.ShowB("ab" + z);

            } else {
                skillbar.HideB("ab" + z);
                skillbar.HideM("cd" + z);
            }
        }
    }

    /// <summary>
    /// True when any running entry in skillsup has this name; a duplicate entry gives the same
    /// answer.
    /// </summary>
    public bool hasskill(string name) {
        usedskill found = skillsup.Find(x => x.name == name);
        if (found != null) { return true; }
        return false;
    }
    /// <summary>
    /// Applies a hero's active skill. mareem and ludendi act at once and add nothing to skillsup.
    /// amadeo only doubles the next timed skill. Every other hero adds a timed entry that SkillTick
    /// counts down. This method does not set the caller's own cooldown, except for ludendi.
    /// </summary>
    public void useskill(ichar source) {
        if (source.internalname == "mareem") {
            // With goldscoopup set, the skill only puts mareem's cooldown back to 0.
            if (goldscoopup == true) {
                ichar mhero = S.findhero("mareem");
                mhero.activecdremain = 0;
            } else {
                // Grants gold through AddGold but restores S.goldrcd, so this grant leaves the
                // gold timer value unchanged.
                int oldgoldrcd = S.goldrcd;
                AddGold();
                S.goldrcd = oldgoldrcd;
            }
        } else if (source.internalname == "ludendi") {
            // Resets every hero's cooldown, ludendi's own included; the next line then puts
            // ludendi's own back to its maximum so it cannot chain itself.
            for (int i = 0; i < S.gamechars.Count; i++) {
                S.gamechars[i].activecdremain = 0;
            }
            source.activecdremain = source.ActiveCdMax;
        } else {
            // Starts a 90-tick countdown that SkillTick lowers to 0.
            if (source.internalname == "trevor") { trevorspreestarted = 90; }
            if (Application.isMobilePlatform) {
                popupcon.ClearPopUp();
                popupcon.AddPop("Gained " + source.activename + "!", "fonto", orange, 0, -225, 120, 0.35f, false, false, false);
                popupcon.AddPop(source.ActiveTextBasic, "fonto", Color.green, 0, -265, 120, 0.325f, false, false, false);
            }
            // ammultiskill stays at 2 until the next timed skill consumes it and resets it to 1.
            // Duration is (activedur + extradur) * ammultiskill; for example, activedur 10, amadeo
            // bought at passive level 3 and item 1008 held give (10 + 3 + 5) * 2 = 36 seconds.
            if (source.internalname == "amadeo") { ammultiskill = 2; } else {
                int extradur = 0;
                ichar amadeo = S.gamechars.Find(x => x.internalname == "amadeo");
                if (amadeo.isbought) { extradur += amadeo.passivelevel; }
                if (S.nexushelditems.Contains(1008)) { extradur += 5; }
                skillsup.Add(new usedskill(source.internalname, (source.activedur+extradur) * ammultiskill));
                if (source.internalname == "seb") { S.NewMonsterHp(); }
                ammultiskill = 1;
            }
        }
    }
    #endregion

    #region MISC

    #region THISHERO
    /// <summary>
    /// Opens the recruit screen built by createrec. Up to four heroes from S.herotobuy go on
    /// buttons h0 to h3, and the detail panel, buy and reroll stay hidden until openheroinfo fills
    /// them for a clicked hero.
    /// </summary>
    public void OpenHero() {
        for (int i = 0; i < 4; i++) {
            if (i < S.herotobuy.Count) {
                misccon.SetButtonPicture("h" + i, S.gamechars[S.herotobuy[i]].internalname + "0", S.gamechars[S.herotobuy[i]].internalname + "0", true);
                misccon.SetButtonText("h" + i, S.gamechars[S.herotobuy[i]].displayname);
                misccon.ShowB("h" + i);
            } else {
                misccon.HideB("h" + i);
            }
        }
        misccon.HideM("bg");
        misccon.HideM("bgx");
        misccon.HideM("name");
        misccon.HideM("desc");
        misccon.HideM("desc1");
        misccon.ClearBTag("h");
        misccon.HideM("activetext");
        misccon.HideM("activetitle");
        misccon.HideM("passivetext");
        misccon.HideM("passivetitle");
        misccon.HideM("dmgscale");
        misccon.HideM("endscale"); misccon.HideM("luckscale");
        misccon.HideM("money");
        misccon.HideB("buy"); misccon.HideB("reroll");
        misccon.ShowB("help");
        misccon.ShowAll();
        skillbar.HideAll();
        HpCon.HideAll();
        discon.HideAll();
    }
    /// <summary>
    /// Fills the recruit detail panel for one hero. The info text is wrapped at 80 characters, and
    /// only the first two lines are shown. Recruit and Shuffle are disabled when chargestone is
    /// below their cost.
    /// </summary>
    private void openheroinfo(ichar target) {
        misccon.ShowM("bg");
        misccon.ShowM("bgx");
        List<string> swords = miscfunctions.WordWrap(target.infotext, 80);
        misccon.SetMoveText("name", target.displayname, true);
        misccon.SetMoveText("desc", swords[0], true);
        if (swords.Count > 1) {
            misccon.SetMoveText("desc1", swords[1], true);
        } else {
            misccon.HideM("desc1");
        }
        misccon.HideM("words");
        misccon.ShowB("buy");
        misccon.SetButtonText("buy", "Recruit - " + values.pn(S.HeroCost) + "$");
        if (S.chargestone < (S.HeroCost)) {
            misccon.TurnOffB("buy");
        } else {
            misccon.TurnOnB("buy");
        }
        misccon.ShowB("reroll");
        misccon.SetButtonText("reroll", "Shuffle - " + values.pn(S.Rerollcost) + "$");
        if (S.chargestone < (S.Rerollcost)) {
            misccon.TurnOffB("reroll");
        } else {
            misccon.TurnOnB("reroll");
        }
        // Shuffle is hidden once fewer than four heroes remain to buy.
        if (S.herotobuy.Count < 4) { misccon.HideB("reroll"); }
        misccon.HideM("x");
        // Money is rounded to whole units for display only.
        misccon.SetMoveText("money", values.pn(Math.Round(S.chargestone, 0)) + "$", true);
        misccon.SetMoveText("activetitle", "Active Skill: " + target.activename, true);
        misccon.SetMoveText("activetext", target.ActiveTextDur, true);
        misccon.SetMoveText("passivetitle", "Passive Skill", true);
        misccon.SetMoveText("passivetext", target.skilltextearly, true);
        misccon.SetMoveText("dmgscale", "Damage Scale: " + target.DamageScale, true);
        misccon.SetMoveText("endscale", "Endurance: " + target.EndScale, true);
        misccon.SetMoveText("luckscale", "Luck: " + target.LuckScale, true);
    }
    /// <summary>
    /// Replaces misccon with the recruit layout. The four hero buttons sit at x = -500, -200, 100
    /// and 400. Their "ellen0" picture and "name" text are overwritten by OpenHero.
    /// </summary>
    private void createrec() {
        misccon = new FCon(true);
        misccon.AddMove("white", 0, 0, "xbbb", 1f, 0.25f, 1300f, 900f); misccon.AddMoveC(Color.black);
        int sel = -500;
        for (int i = 0; i < 4; i++) {
            misccon.AddBut("ellen0", "ellen0", sel, 305, -1, "h" + i, true, 0.45f);
            misccon.AddButText(false, "name", "fonto", Color.white, FLabelAlignment.Center,0,-100, 0.38f);
            sel = sel + 300;
        }
        misccon.AddMove("white", 0, 10, "bg", 1f, 1f, 1300f, 310f); misccon.AddMoveC(Color.white);
        misccon.AddMove("white", 0, 10, "bgx", 1f, 0.85f, 1300f, 290f); misccon.AddMoveC(Color.black);
        misccon.AddMove("Desc", "font", Color.yellow, 0, 128, "name", 0.4f, FLabelAlignment.Center);
        misccon.AddMove("Desc", "font", Color.white, 0, 90, "desc", 0.3f, FLabelAlignment.Center);
        misccon.AddMove("Desc", "font", Color.white, 0, 60, "desc1", 0.3f, FLabelAlignment.Center);
        misccon.AddMove("Desc", "font", Color.green, -630, 10, "activetitle", 0.3f, FLabelAlignment.Left);
        misccon.AddMove("Desc", "font", Color.white, -620, -20, "activetext", 0.27f, FLabelAlignment.Left);
        misccon.AddMove("Desc", "font", Color.green, -630, -70, "passivetitle", 0.3f, FLabelAlignment.Left);
        misccon.AddMove("Desc", "font", Color.white, -620, -100, "passivetext", 0.27f, FLabelAlignment.Left);

        misccon.AddMove("Desc", "font", topther, 620, -55, "dmgscale", 0.3f, FLabelAlignment.Right);
        misccon.AddMove("Desc", "font", Color.cyan, 620, -85, "endscale", 0.3f, FLabelAlignment.Right);
        misccon.AddMove("Desc", "font", Color.magenta, 620, -115, "luckscale", 0.3f, FLabelAlignment.Right);
        misccon.AddMove("Click a hero for more info", "fonto", Color.yellow, 0, 100, "words", 0.6f, FLabelAlignment.Center);
        // When no heroes remain to buy, the prompt line tells the player they have them all.
        if (S.herotobuy.Count == 0) { misccon.SetMoveText("words", "You have every hero!"); }
        misccon.AddBut("button", "button", 350, -190, -1, "buy", true, 0.8f);
        misccon.AddButText(false, "Recruit", "fonto", Color.white, FLabelAlignment.Center,0,3, 0.4f);
        misccon.AddBut("button", "button", -350, -190, -1, "reroll", true, 0.8f);
        misccon.AddButText(false, "Reroll", "fonto", Color.white, FLabelAlignment.Center, 0, 3, 0.4f);
        misccon.AddMove("x $", "fonto", Color.white, 0, -190, "money", 0.65f, FLabelAlignment.Center);
        misccon.AddBut("button", "button", -475, -350, -1, "help", true, 0.5f);
        misccon.AddButText(false, "Help", "fonto", Color.white, FLabelAlignment.Center,0,3, 0.3f);
        misccon.AddBut("iconx", "iconx", 550, -330, -1, "back", true, 0.35f);
    }
    /// <summary>
    /// Appends a legend panel to the current misccon, explaining the active, passive, damage scale,
    /// endurance and luck entries in their matching colours. It reuses the bg, bgx, activetext and
    /// activetitle tags.
    /// </summary>
    private void addherokey() {
        misccon.AddMove("white", -200, -335, "bg", 1f, 1f, 1000f, 200f); misccon.AddMoveC(Color.white);
        misccon.AddMove("white", -200, -335, "bgx", 1f, 1f, 990f, 190f); misccon.AddMoveC(Color.black);
        misccon.AddMove("Active skills can only be used while a hero is in the party.", "font", Color.green, -625, -260, "activetext", 0.27f, FLabelAlignment.Left);
        misccon.AddMove("Passive skills are always active once a hero is recruited.", "font", Color.green, -625, -290, "activetitle", 0.27f, FLabelAlignment.Left);
        misccon.AddMove("Damage Scale effects damage gained from Imbue (E = 100%, S = 110%) ", "font", topther, -625, -320, "activetitle", 0.27f, FLabelAlignment.Left);
        misccon.AddMove("Endurance reduces how much damage the Nexus takes.", "font", Color.cyan, -625, -350, "activetitle", 0.27f, FLabelAlignment.Left);
        misccon.AddMove("Luck affects how often rare enemies appear.", "font", Color.magenta, -625, -380, "activetitle", 0.27f, FLabelAlignment.Left);

    }
    #endregion

    #region CHARUP
    /// <summary>
    /// Rebuilds the upgrade grid on every call, so it reflects current ownership, then hides the
    /// other controllers. With heroupsel at -1, no hero is selected, so the detail panel, every buy
    /// tier and its cost labels are hidden.
    /// </summary>
    private void ShowHeroUpgrades() {
        createheroup();
        skillbar.HideAll();
        discon.HideAll();
        HpCon.HideAll();
        topcon.HideAll();
        if (heroupsel == -1) {
            misccon.HideM("bg");
            misccon.HideM("bgx");
            misccon.HideM("port");
            misccon.HideM("name");
            misccon.HideM("gear");
            misccon.HideM("desc");
            misccon.HideM("desc1");
            misccon.HideB("buy1");
            misccon.HideB("buy2"); misccon.HideB("buy3");
            misccon.HideB("buy500"); misccon.HideB("buy5000");
            misccon.HideB("buy25k");
            misccon.HideB("buy250k");
            misccon.HideB("buy500k");
            misccon.HideB("buy1m");
            misccon.HideM("cost0"); misccon.HideM("cost1"); misccon.HideM("cost2");
            misccon.HideM("cost500"); misccon.HideM("cost5000");
            misccon.HideM("cost25k");
            misccon.HideM("cost250k"); misccon.HideM("cost250kl");
            misccon.HideM("cost500k"); misccon.HideM("cost500kl");
            misccon.HideM("cost1m"); misccon.HideM("cost1ml");
            misccon.HideM("charge");
        }
        for (int i = 0; i < S.gamechars.Count; i++) {
            // Only bought heroes are shown in the grid. Heroes at or above maxpassivelevel are
            // greyed, whether bought or not.
            if (S.gamechars[i].isbought == false) {
                misccon.HideM("cport" + i);
                misccon.HideB("char" + i);
            } else {
                misccon.ShowB("char" + i);
                misccon.ShowM("cport" + i);
            }
            if (S.gamechars[i].passivelevel >= S.gamechars[i].maxpassivelevel) {
                misccon.setMcolor("cport" + i, Color.gray);
                misccon.SetButtonTextColor("char" + i, Color.gray,true);
            }
        }

        misccon.ShowAll();
        // Opens help entry 6 on top of the grid.
        openhelp(6);


    }
    /// <summary>
    /// Replaces misccon with the upgrade layout. It holds a portrait grid of up to 18 heroes, six
    /// per row, plus a shared detail panel.
    /// </summary>
    private void createheroup() {
        misccon = new FCon(true);
        misccon.AddMove("white", 0, 0, "xbbb", 1f, 0.25f, 1300f, 900f); misccon.AddMoveC(Color.black);
        misccon.AddMove("Hero Upgrades", "fonto", orange, 0, 340, "title", 0.525f, FLabelAlignment.Center);
        int heroid = 0;
        int selx = -595;
        int sely = 255;
        // Columns step 220 from x = -595 (last at 505) and rows step 165 down from y = 255. The
        // inner break ends a row when the heroes run out, and the outer break stops the rows; 14
        // heroes fill rows of 6, 6 and 2. Heroes past the 18th get no cell.
        for (int b = 0; b < 3; b++) {
            for (int x = 0; x < 6; x++) {
                // Each cell has a blank backing button "charb"+id, a portrait "cport"+id and a
                // clickable portrait "char"+id. ShowHeroUpgrades toggles and greys the last two by
                // the same id.
                misccon.AddBut("blank", "blank", selx, sely-20, -1, "charb" + heroid, true, 1f, 150, 140);
                misccon.AddMove(S.gamechars[heroid].internalname + "0", selx, sely, "cport" + heroid, 0.4f, 1f);
                misccon.AddBut(S.gamechars[heroid].internalname + "0", S.gamechars[heroid].internalname + "0", selx, sely, -1, "char" + heroid, true, 0.35f);
                // Heroes from index 16 on get a smaller name font.
                if (heroid < 16) {
                    misccon.AddButText(true, S.gamechars[heroid].displayname, "fonto", Color.yellow, FLabelAlignment.Left, -40, -30, 0.45f);

                } else {
                    misccon.AddButText(true, S.gamechars[heroid].displayname, "fonto", Color.yellow, FLabelAlignment.Left, -40, -30, 0.35f);
                }
                heroid += 1;
                if (heroid == S.gamechars.Count) { break; }
                selx += 220;
            }
            if (heroid == S.gamechars.Count) { break; }
            sely -= 165;
            selx = -595;
        }
        misccon.AddBut("iconx", "iconx", 580, 340, -1, "x", true, 0.25f);
        misccon.AddMove("Select a hero", "fonto", Color.yellow, 0, -300, "titlex", 0.5f, FLabelAlignment.Center);
        misccon.AddMove("white", 0, -270, "bg", 1f, 1f, 1300f, 205f); misccon.AddMoveC(Color.white);
        misccon.AddMove("white", 0, -270, "bgx", 1f, 0.85f, 1300f, 190f); misccon.AddMoveC(Color.black);
        misccon.AddMove("ellen0", -585, -250, "port", 0.5f, 1f);
        misccon.AddMove("name", "fonto", Color.yellow, -510, -195, "name", 0.4f, FLabelAlignment.Left);
        misccon.AddMove("name", "font", fakeblue, -250, -195, "gear", 0.4f, FLabelAlignment.Left);
        misccon.AddMove("Desc", "fonto", Color.white, -510, -235, "desc", 0.3f, FLabelAlignment.Left);
        misccon.AddMove("Desc", "fonto", Color.white, -510, -270, "desc1", 0.3f, FLabelAlignment.Left);
        // Nine buy buttons share three x positions: buy1/buy500/buy250k at -285,
        // buy2/buy5000/buy500k at -45 and buy3/buy25k/buy1m at 195, each with a cost label beside
        // it. The tier that is shown decides which amounts are offered.
        misccon.AddBut("buybut", "buybut", -285, -320, -1, "buy1", true, 0.22f);
        misccon.AddMove("0$", "fonto", Color.white, -240, -345, "cost0", 0.275f, FLabelAlignment.Left);
        misccon.AddMove("Cost:", "fonto", Color.cyan, -240, -315, "cost0l", 0.3f, FLabelAlignment.Left);
        misccon.AddBut("buy10x", "buy10x", -45, -320, -1, "buy2", true, 0.22f);
        misccon.AddMove("0$", "fonto", Color.white, 0, -345, "cost1", 0.275f, FLabelAlignment.Left);
        misccon.AddMove("Cost:", "fonto", Color.cyan, 0, -315, "cost1l", 0.3f, FLabelAlignment.Left);
        misccon.AddBut("buy50x", "buy50x", 195, -320, -1, "buy3", true, 0.22f);
        misccon.AddMove("0$", "fonto", Color.white, 240, -345, "cost2", 0.275f, FLabelAlignment.Left);
        misccon.AddMove("Cost:", "fonto", Color.cyan, 240, -315, "cost2l", 0.3f, FLabelAlignment.Left);
        misccon.AddBut("buy500x", "buy500x", -285, -320, -1, "buy500", true, 0.22f);
        misccon.AddMove("0$", "fonto", Color.white, -240, -345, "cost500", 0.275f, FLabelAlignment.Left);
        misccon.AddMove("Cost:", "fonto", Color.cyan, -240, -315, "cost500l", 0.3f, FLabelAlignment.Left);
        misccon.AddBut("buy5000", "buy5000", -45, -320, -1, "buy5000", true, 0.22f);
        misccon.AddMove("0$", "fonto", Color.white, 0, -345, "cost5000", 0.275f, FLabelAlignment.Left);
        misccon.AddMove("Cost:", "fonto", Color.cyan, 0, -315, "cost5000l", 0.3f, FLabelAlignment.Left);
        misccon.AddBut("buy25k", "buy25k", 195, -320, -1, "buy25k", true, 0.22f);
        misccon.AddMove("0$", "fonto", Color.white, 240, -345, "cost25k", 0.275f, FLabelAlignment.Left);
        misccon.AddMove("Cost:", "fonto", Color.cyan, 240, -315, "cost25kl", 0.3f, FLabelAlignment.Left);
        misccon.AddBut("buy250k", "buy250k", -285, -320, -1, "buy250k", true, 0.22f);
        misccon.AddMove("0$", "fonto", Color.white, -240, -345, "cost250k", 0.275f, FLabelAlignment.Left);
        misccon.AddMove("Cost:", "fonto", Color.cyan, -240, -315, "cost250kl", 0.3f, FLabelAlignment.Left);
        misccon.AddBut("buy500k", "buy500k", -45, -320, -1, "buy500k", true, 0.22f);
        misccon.AddMove("0$", "fonto", Color.white, 0, -345, "cost500k", 0.275f, FLabelAlignment.Left);
        misccon.AddMove("Cost:", "fonto", Color.cyan, 0, -315, "cost500kl", 0.3f, FLabelAlignment.Left);
        misccon.AddBut("buy1m", "buy1m", 195, -320, -1, "buy1m", true, 0.22f);
        misccon.AddMove("0$", "fonto", Color.white, 240, -345, "cost1m", 0.275f, FLabelAlignment.Left);
        misccon.AddMove("Cost:", "fonto", Color.cyan, 240, -315, "cost1ml", 0.3f, FLabelAlignment.Left);
        misccon.AddMove("You have:", "fonto", Color.cyan, -375, -315, "chargel", 0.32f, FLabelAlignment.Right);
        misccon.AddMove("Desc", "fonto", Color.white, -375, -345, "charge", 0.275f, FLabelAlignment.Right);
        // The buy-amount hint and the Change Buy Amounts button are created hidden.
        misccon.AddMove("Press Control to change buy amounts", "fonto", orange, 0, -380, "warning", 0.3f, FLabelAlignment.Center);
        misccon.HideM("warning");
        misccon.AddBut("button", "button", 500, -335, -1, "mrange", true, 0.5f);
        misccon.AddButText(false, "Change Buy Amounts", "fonto", Color.yellow, FLabelAlignment.Center,0,3, 0.215f);
        misccon.HideB("mrange");
        // The current DPS line and the three lines after 1, 2 and 3 buys start hidden, as do
        // several Cost and You have labels.
        misccon.AddMove("DPS: ", "fonto", Color.cyan, 640, -195, "dps", 0.28f, FLabelAlignment.Right);
        misccon.AddMove("After 1x: ", "fonto", Color.green, 640, -225, "dps1", 0.275f, FLabelAlignment.Right);
        misccon.AddMove("After 2x: ", "fonto", Color.green, 640, -255, "dps2", 0.275f, FLabelAlignment.Right);
        misccon.AddMove("After 3x: ", "fonto", Color.green, 640, -285, "dps3", 0.275f, FLabelAlignment.Right);
        misccon.HideM("dps");
        misccon.HideM("dps1");
        misccon.HideM("dps2");
        misccon.HideM("dps3");
        misccon.HideM("cost0l");
        misccon.HideM("cost1l");
        misccon.HideM("cost2l");
        misccon.HideM("cost500l");
        misccon.HideM("cost5000l");
        misccon.HideM("chargel"); misccon.HideM("cost25kl");
        misccon.AddBut("button", "button", -475, -350, -1, "reset", true, 0.65f);
        misccon.AddButText(false, "Reset Heroes", "font", topther, FLabelAlignment.Center,0,0, 0.35f);
    }
    #endregion

    #endregion
}
