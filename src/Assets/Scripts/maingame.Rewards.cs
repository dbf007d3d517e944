/*
 * Holds the reward catalogue, the screens and popups around it, the dispersion reset and the
 * one-time help tips. verybeginning fills allac, and each entry's list position is the id that
 * completelevel and other callers pass to AddReward. AddReward marks non-negative ids as earned in
 * S.aceared and queues every accepted id in rstoadd, and rewardcycle drains that queue one popup
 * at a time while no help window is open. openhelp stores each tip id in S.gameflags and skips ids
 * already stored there. OpenDisperse builds and refreshes the dispersion panel in misccon, and
 * UseDisperse pays out Charged Gemstones and resets the run; extracon records which overlay
 * currently owns misccon.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class maingame : MonoBehaviour
{
	/// <summary>
	/// Appends 66 entries to allac in a fixed order, and that order is the reward id scheme. The
	/// level entries are 0–8 and 61, hero recruiting is 9–12, kills are 13–20, reapers are 21–24,
	/// party combos are 25–31 and 62, Nexus upgrades are 32–35, gemstones are 36–44, charged
	/// spending is 45–49, 54 and 64, clicks are 50–53 and items are 57–60. Inserting or reordering
	/// entries shifts every later index that AddReward callers hardcode.
	/// </summary>
	public void verybeginning ()
	{
		// Every entry is built with the same placeholder arguments, and the fields set right after
		// the constructor replace them.
		acment a = new acment("x","y",0,actype.dps);
		a.title = "Getting Somewhere";
		a.text = "Reached level 9";
		a.bonus = 0.05f;
		a.Type = actype.dps;
		// Index 0, which completelevel grants at level 9.
		allac.Add(a);
		
		 a = new acment("x","y",0,actype.dps);
		a.title = "Basic Clicker";
		a.text = "Reached level 25";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);
		
		 a = new acment("x","y",0,actype.dps);
		a.title = "Intermediate Clicker";
		a.text = "Reached level 50";
		a.bonus = 0.15f;
		a.Type = actype.dps;
		allac.Add(a);
		
		 a = new acment("x","y",0,actype.dps);
		a.title = "Expert Clicker";
		a.text = "Reached level 100";
		a.bonus = 0.2f;
		a.Type = actype.dps;
		allac.Add(a);
		
		 a = new acment("x","y",0,actype.dps);
		a.title = "Brazen Warrior";
		a.text = "Reached level 200";
		a.bonus = 0.25f;
		a.Type = actype.dps;
		allac.Add(a);
		
		 a = new acment("x","y",0,actype.dps);
		a.title = "Brazen Champion";
		a.text = "Reached level 300";
		a.bonus = 0.3f;
		a.Type = actype.dps;
		allac.Add(a);
		
		 a = new acment("x","y",0,actype.dps);
		a.title = "Brazen Hero";
		a.text = "Reached level 500";
		a.bonus = 0.35f;
		a.Type = actype.dps;
		allac.Add(a);

		 a = new acment("x","y",0,actype.dps);
		a.title = "Brazen Conquerer";
		a.text = "Reached level 750";
		a.bonus = 0.5f;
		a.Type = actype.dps;
		allac.Add(a);

		 a = new acment("x","y",0,actype.dps);
		a.title = "Brazen Legend";
		a.text = "Reached level 1000";
		a.bonus = 1f;
		a.Type = actype.dps;
		allac.Add(a);
	
		
		 // The hero recruiting entries use the chargedbonus type, the same type as the
		 // charged-spending entries further down.
		 a = new acment("x","y",0,actype.dps);
		a.title = "A little Heroic";
		a.text = "Recruited 1 hero";
		a.bonus = 0.05f;
		a.Type = actype.chargedbonus;
		allac.Add(a);
		
		 a = new acment("x","y",0,actype.dps);
		a.title = "Pretty Heroic";
		a.text = "Recruited 5 heroes";
		a.bonus = 0.1f;
		a.Type = actype.chargedbonus;
		allac.Add(a);
		
		 a = new acment("x","y",0,actype.dps);
		a.title = "Very Heroic";
		a.text = "Recruited 10 heroes";
		a.bonus = 0.15f;
		a.Type = actype.chargedbonus;
		allac.Add(a);
		
		 a = new acment("x","y",0,actype.dps);
		a.title = "Hero Among Heroes";
		a.text = "Recruited 15 heroes";
		a.bonus = 0.2f;
		a.Type = actype.chargedbonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Fighter";
		a.text = "Killed 25 Monsters";
		a.bonus = 0.05f;
		a.Type = actype.dps;
		allac.Add(a);

		a = new acment ("x","y",0,actype.dps);
		a.title = "Slayer";
		a.text = "Killed 100 Monsters";
		a.bonus = 0.05f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Corsair";
		a.text = "Killed 250 Monsters";
		a.bonus = 0.05f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Marauder";
		a.text = "Killed 1,000 Monsters";
		a.bonus = 0.05f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Ravager";
		a.text = "Killed 5,000 Monsters";
		a.bonus = 0.05f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Desperado";
		a.text = "Killed 25,000 Monsters";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Champion";
		a.text = "Killed 50,000 Monsters";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Legend";
		a.text = "Killed 100,000 Monsters";
		a.bonus = 0.15f;
		a.Type = actype.dps;
		allac.Add(a);
		
		// The reaper entries (21–24) all carry the same 0.05 bonus.
		a = new acment ("x","y",0,actype.dps);
		a.title = "Gold for Days";
		a.text = "Killed 5 Golden Reapers";
		a.bonus = 0.05f;
		a.Type = actype.reaper;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Gold for Weeks";
		a.text = "Killed 15 Golden Reapers";
		a.bonus = 0.05f;
		a.Type = actype.reaper;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Gold for Months";
		a.text = "Killed 50 Golden Reapers";
		a.bonus = 0.05f;
		a.Type = actype.reaper;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Gold Forever";
		a.text = "Killed 150 Golden Reapers";
		a.bonus = 0.05f;
		a.Type = actype.reaper;
		allac.Add(a);
		

		// The party combos take indexes 25–31, the ones completelevel checks at level 500 by
		// comparing internal hero names.
		a = new acment ("x","y",0,actype.dps);
		a.title = "Fortress Brigade";
		a.text = "Reach level 500 with Ellen, Ludendi, Barry and Trevor in the party";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Double Date";
		a.text = "Reach level 500 with Amadeo, Alice, Ellen and Tear in the party";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Old Guard";
		a.text = "Reach level 500 with Galvin, Ally, Brendon and L.L. in the party";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Lonesome Brigade";
		a.text = "Reach level 500 with Cereth, Aberration, Ralph and Amadeo in the party";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Best Friend Overwhelm";
		a.text = "Reach level 500 with Tear, Ellen, Alice, and Aberration in the party";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Girl Squad";
		a.text = "Reach level 500 with Ludendi, Alice, Tear, and Mareem in the party";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Boy Squad";
		a.text = "Reach level 500 with Barry, Trevor, Cereth, and Sycamore in the party";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);

		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Penny Pincher";
		a.text = "Buy 30 Upgrades for your Nexus.";
		a.bonus = 0.05f;
		a.Type = actype.nexuscost;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Coupon Clipper";
		a.text = "Buy 100 Upgrades for your Nexus.";
		a.bonus = 0.05f;
		a.Type = actype.nexuscost;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Spendthrift";
		a.text = "Buy 250 Upgrades for your Nexus.";
		a.bonus = 0.05f;
		a.Type = actype.nexuscost;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Just Plain Stingy";
		a.text = "Buy 500 Upgrades for your Nexus.";
		a.bonus = 0.05f;
		a.Type = actype.nexuscost;
		allac.Add(a);
		
		

		// Index 36 is the largest gemstone goal, yet it is placed ahead of the smaller gemstone
		// tiers (37–44); only the index decides which id refers to it.
		a = new acment ("x","y",0,actype.dps);
		a.title = "Gemstone Lord and Savior";
		a.text = "Collect 500,000,000,000,000 Gemstones";
		a.bonus = 0.25f;
		a.Type = actype.gembonus;
		allac.Add(a);
		

		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Gatherer";
		a.text = "Collect 500 Gemstones";
		a.bonus = 0.05f;
		a.Type = actype.gembonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Collector";
		a.text = "Collect 5,000 Gemstones";
		a.bonus = 0.1f;
		a.Type = actype.gembonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Harvester";
		a.text = "Collect 50,000 Gemstones";
		a.bonus = 0.1f;
		a.Type = actype.gembonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Hoarder";
		a.text = "Collect 500,000 Gemstones";
		a.bonus = 0.1f;
		a.Type = actype.gembonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Gemstone Maester";
		a.text = "Collect 5,000,000 Gemstones";
		a.bonus = 0.1f;
		a.Type = actype.gembonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Gemstone Connoisseur";
		a.text = "Collect 50,000,000 Gemstones";
		a.bonus = 0.1f;
		a.Type = actype.gembonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Gemstone Devotee";
		a.text = "Collect 500,000,000 Gemstones";
		a.bonus = 0.15f;
		a.Type = actype.gembonus;
		allac.Add(a);

		a = new acment ("x","y",0,actype.dps);
		a.title = "Gemstone Harbinger";
		a.text = "Collect 500,000,000,000 Gemstones";
		a.bonus = 0.15f;
		a.Type = actype.gembonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Lightly Charged";
		a.text = "Spent 100 Charged Gemstones on your heroes";
		a.bonus = 0.05f;
		a.Type = actype.chargedbonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Thoroughly Charged";
		a.text = "Spent 1,000 Charged Gemstones on your heroes";
		a.bonus = 0.05f;
		a.Type = actype.chargedbonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Excessively Charged";
		a.text = "Spent 10,000 Charged Gemstones on your heroes";
		a.bonus = 0.05f;
		a.Type = actype.chargedbonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Power Charged";
		a.text = "Spent 100,000 Charged Gemstones on your heroes";
		a.bonus = 0.1f;
		a.Type = actype.chargedbonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Max Charged";
		a.text = "Spent 500,000 Charged Gemstones on your heroes";
		a.bonus = 0.15f;
		a.Type = actype.chargedbonus;
		allac.Add(a);
		

		
		// The click entries (50–53) hold whole-number bonuses (5, 25, 100, 500) rather than the
		// fractions the other types use.
		a = new acment ("x","y",0,actype.dps);
		a.title = "Very Eager Mouse";
		a.text = "Clicked 100 Times";
		a.bonus = 5;
		a.Type = actype.clickdmg;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Sort of Eager Mouse";
		a.text = "Clicked 500 Times";
		a.bonus =25;
		a.Type = actype.clickdmg;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Tired Mouse";
		a.text = "Clicked 1000 Times";
		a.bonus = 100;
		a.Type = actype.clickdmg;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "It's Clicked Out";
		a.text = "Clicked 2500 Times";
		a.bonus = 500;
		a.Type = actype.clickdmg;
		allac.Add(a);
		
		
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Final Charge";
		a.text = "Spent 5,000,000 Charged Gemstones on your heroes";
		a.bonus = 0.2f;
		a.Type = actype.chargedbonus;
		allac.Add(a);

		a = new acment ("x","y",0,actype.dps);
		a.title = "All of Ellen's Friends";
		a.text = "Recruited every hero";
		a.bonus = 1;
		a.Type = actype.chargedbonus;
		allac.Add(a);
		
		a = new acment ("x","y",0,actype.dps);
		a.title = "Card Collector";
		a.text = "Found every card";
		a.bonus = 1;
		a.Type = actype.none;
		allac.Add(a);


		a = new acment ("x","y",0,actype.dps);
		a.title = "Item Finder";
		a.text = "Found 25 Items";
		a.bonus = 0.05f;
		a.Type = actype.itemfind;
		allac.Add(a);

		a = new acment ("x","y",0,actype.dps);
		a.title = "Item Seeker";
		a.text = "Found 100 Items";
		a.bonus = 0.05f;
		a.Type = actype.itemfind;
		allac.Add(a);

		a = new acment ("x","y",0,actype.dps);
		a.title = "Item Hoarder";
		a.text = "Found 500 Items";
		a.bonus = 0.1f;
		a.Type = actype.itemfind;
		allac.Add(a);

		a = new acment ("x","y",0,actype.dps);
		a.title = "Loot Fiend";
		a.text = "Found 5000 Items";
		a.bonus = 0.15f;
		a.Type = actype.itemfind;
		allac.Add(a);

		// Index 61 comes after the other level entries, and completelevel grants it at level 1500.
		a = new acment ("x","y",0,actype.dps);
		a.title = "Brazen Clicker";
		a.text = "Reached level 1500";
		a.bonus = 1.5f;
		a.Type = actype.dps;
		allac.Add(a);

		// Index 62 is the eighth party combo, which completelevel also checks at level 500.
		a = new acment ("x","y",0,actype.dps);
		a.title = "The Patriarchy";
		a.text = "Reach level 500 with Galvin, Amadeo, Brendon and Kilroy in the party";
		a.bonus = 0.1f;
		a.Type = actype.dps;
		allac.Add(a);

		// No bonus is assigned here, so this entry keeps whatever value the constructor gave it.
		a = new acment ("x","y",0,actype.dps);
		a.title = "Rare Item Finder";
		a.text = "Find all the very rare items";
		a.Type = actype.none2;
		allac.Add(a);

		a = new acment ("x","y",0,actype.dps);
		a.title = "Max Charged^2";
		a.text = "Spent 5,000,000,000 Charged Gemstones on your heroes";
		a.bonus = 0.2f;
		a.Type = actype.chargedbonus;
		allac.Add(a);

		// The last entry, at index 65, makes allac 66 long, which fills exactly the six 11-row
		// pages in openrewards.
		a = new acment ("x","y",0,actype.dps);
		a.title = "Game Complete";
		a.text = "Reach Infinity";
		a.bonus = 0.0f;
		a.Type = actype.none3;
		allac.Add(a);



	}
	/// <summary>
	/// Builds the panel only when extracon isn't already "dp", so reopening it just refreshes the
	/// text. The "bonus" label shows the payout from S.dpcalc rounded to a whole number, with
	/// percent = payout × values.csbonus × 100. For example, a payout of 200 with csbonus 0.1 reads
	/// "Disperse for 200 Charged Gemstones (+2000% DPS)".
	/// </summary>
	public void OpenDisperse ()
	{
		if (extracon != "dp"){
			createdp();
		}
		extracon = "dp";
		double val = S.dpcalc;
		misccon.SetMoveText("bonus", "Disperse for " + values.pn(System.Math.Round(val,0)) + " Charged Gemstones (+" + values.pn(System.Math.Round(val * values.csbonus * 100, 0)) + "% DPS)");
		misccon.ShowAll();
	}
	/// <summary>
	/// Replaces misccon with a fresh container. A 900×400 white rectangle sits under an 882×384
	/// black one, which leaves a 9-unit white border. The label tagged "bonus" is the one
	/// OpenDisperse rewrites, and the "reset" and "back" buttons are the ids the click handling
	/// acts on.
	/// </summary>
	void createdp ()
	{

		misccon = new FCon(true);
		
		misccon.AddMove("white",  0,0, "bg0",0,1, 900f, 400f);
		
		misccon.AddMoveC(Color.white);
		
		misccon.AddMove("white",  0,0, "bg0",0,1, 882f, 384f);
		misccon.AddMoveC(Color.black);
		
		misccon.AddMove("Dispersion", "fonto", orange, 0, 160, "title", 0.65f);
		misccon.AddMove("Sacrifice your Nexus's upgrades, levels and", "fonto", Color.white, 0, 100, "title", 0.33f);
		misccon.AddMove("regular Gemstones to gain Charged Gemstones $ ", "fonto", Color.white, 0, 65, "title", 0.33f);
		misccon.AddMove("Disperse for ", "fonto", Color.green, 0, -50, "bonus", 0.3f);
		
		
		
		misccon.AddBut("iconx","iconx", 220, -150, -1, "reset", true, 0.5f);
		
		misccon.AddButText(true, "Disperse", "fonto", Color.yellow, FLabelAlignment.Center);
		
		misccon.AddBut("iconx","iconx", -220, -150, -1, "back", true, 0.5f);
		misccon.AddButText(true, "Cancel", "fonto", Color.yellow, FLabelAlignment.Center);
	}
	void UseDisperse ()
	{
		// Sets the level the Nexus must regain before dispersing unlocks again: 85% of the highest
		// level ever reached, or 90% above level 1000, with a floor of 5. For example, 400 gives
		// 340, 2000 gives 1800, and 4 gives 3, which is raised to 5.
		S.tounlockdp = (int)(S.maxlevelever * 0.85f);

		if (S.maxlevelever > 1000){
			S.tounlockdp = (int)(S.maxlevelever * 0.9f);
		}
		if (S.tounlockdp < 5){
			S.tounlockdp = 5;
		}
		S.dpforever++;
		extracon = string.Empty;
		// Reads S.dpcalc once, before the resets below, so the lifetime total and the spendable
		// balance receive the same amount.
		double gained = S.dpcalc;
		S.r1earnedall += gained;
		S.chargestone += gained;

		S.wdroppedthisround = 0;
		// UnityEngine.Random.Range with float arguments can return either end, so the next drop
		// timer falls between 5 and 15 inclusive.
		S.wdroptimer = UnityEngine.Random.Range(5f,15f);

		S.stoneautolevel = 0;
		S.stoneclicklevel = 0;
		S.stoneclickmulti = 1;
		S.stoneautomulti = 1;
		S.resource0 = 0;
		S.stonecurexp = 0;
		S.stonemaxexp = values.stonebaseexp;
		// Clears the Nexus upgrades, gemstones, experience and level, which is the sacrifice the
		// panel text describes.
		S.curlevel = 1;

		S.kilroyspree = 1;

		topcon.TurnOffB("disperse");
		// The button label shows the new unlock threshold computed at the top of this method.
		topcon.SetButtonText("disperse", "Disperse (" + S.tounlockdp + ")");

		// Clears flag -1 so the condition it marks can trigger again in the new run.
		S.gameflags.Remove(-1);

		mainc.setlevel(S.stoneautolevel);

		// Removes pending income entries and disables every existing monster before a new one is
		// spawned, so nothing from the old run carries over.
		incres.Clear();
		foreach (monster m in monsters) {
			m.TurnOff();
		}
		
		AddEnemy(true);
		
		newmtimer = 0;
		// Recomputes the max HP first, because the next line copies it into the current HP.
		S.GetNexusMaxHp();
		S.nexushp = S.nexusmaxhp;
		S.nexusalive = true;

		// The Heroes tip appears only on the first dispersion, because openhelp skips ids already
		// stored in S.gameflags.
		openhelp(4);
		UpdateDisplay();
		// Collects every land index except the current one so the run always moves to a different
		// map. For example, with 3 lands and maplevel 1, the integer Random.Range (upper bound
		// exclusive) picks 0 or 2.
		List<int> allind = new List<int>();
		for (int i = 0; i < alllands.Count; i++) {
			allind.Add(i);
		}
		// Remove deletes by value, and since allind holds 0..Count-1, this drops exactly the
		// current map's index.
		allind.Remove(S.maplevel);
		
		foreach (land l in alllands) {
			l.gameObject.SetActive (false);
		}
		
		S.maplevel = allind[UnityEngine.Random.Range(0,allind.Count)];
		alllands[S.maplevel].gameObject.SetActive(true);

		SetActiveHeroes();

		wpvalues.wptrialopenedthistime = false;
	}
	/// <summary>
	/// Returns silently in sim mode, while another help window is open, or when the tip id is
	/// already in S.gameflags. Otherwise it adds the id before the switch, so a case that returns
	/// early (case 2) still leaves the tip marked as seen. Only cases 0–4 set helppaused.
	/// </summary>
	public void openhelp (int id)
	{
		if (S.simmode){
			return;
		}
		if (helpcon.isvisible){
			return;
		}
		if (S.gameflags.Contains(id)){
			return;
		}
		S.gameflags.Add(id);
		string title = string.Empty;
		string text = string.Empty;
		switch (id)
		{

		case 0:
			title = "Brazen Clicker";
			text = "Your Nexus is under attack by monsters! Eventually it'll be able to defend itself, but right now you'll have to click those monsters away!";
			helppaused = true;
			
			break;
		case 1:
			title = "The Nexus";
			text = "If your Nexus runs out of health, it'll stop gaining experience until it repairs. Its experience will also reset to 0% (it keeps its levels). Monsters will still drop gemstones.";
			helppaused = true;

			break;
		case 2:
			// The upgrade tip is skipped once any upgrade has been bought or a dispersion has
			// happened.
			if (S.stoneautolevel > 0 || S.stoneclicklevel >0){
				return;
			}
			if (S.dpforever > 0){
				return;
			}
			title = "Upgrades";
			text = "Gemstones can be used to make your clicks and your Nexus stronger. Click the Nexus Upgrade button to see more.";
			topcon.ShowB("crystal");
			helppaused = true;
			
			break;
		case 3:
			title = "Dispersion";
			text = "Using Dispersion gives you Charged Gemstones $, which increase your DPS by large amounts. And it lets you recruit heroes, who increase your DPS even further and give you new abilities. Click the Dispersion button to see more.";
			helppaused = true;
			// If the upgrade panel is open, it is closed and the HUD restored so this tip isn't
			// drawn over it.
			if (extracon == "stone"){
				extracon = string.Empty;
				misccon.ClearAll();
				mousedown = false;
				misccon.HideAll();
				topcon.ShowAll();
				skillbar.ShowAll();
			}
			break;
		case 4:
			title = "Heroes";
			text = "Charged Gemstones $ can be used to lure heroes to your Nexus. These heroes will fight for you and also give your Nexus powers. Click the Heroes button to see more.";
			topcon.ShowB ("hero");
			helppaused = true;
			break;
		case 5:
			title = "Disperion (2)";
			text = "Your Nexus needs time to recover after Dispersing. Once it regains most of its levels, the option will unlock again. Regaining those levels can be hard. Upgrading heroes helps a lot."; 
			topcon.ShowB ("hero");
			break;
		case 6:
			title = "Hero Upgrades";
			text = "Upgrading heroes uses your Charged Gemstones $, which increase your DPS. A small loss of DPS is often worth the trade-off, however, you'll still want to upgrade cautiously.";
			break;
		case 7:
			title = "Recruiting";
			text = "Recruiting heroes costs charged gemstones $, which increase your DPS. If you spend your entire payload, you might find it hard to progress.";
			break;
		case 15:
			title = "Items";
			text = "Monsters killed at or near your Nexus's highest level earned have a chance to drop items. Click the chest to loot them!";
			break;
		case 100:
			title = "Parties";
			text = "Your active party can have up to 4 heroes in it. You'll have access to their skills and they'll boost your DPS. Heroes outside the party won't benefit your DPS but you'll still benefit from their passive skills.";
			break;
		}
		// Rebuilds helpcon on every call, then fills it with the chosen title and text.
		createhelp ();
		helpcon.SetMoveText("title", title, true);
		// Wraps the text at 48 characters into at most 5 lines. Extra lines are dropped and unused
		// slots are hidden, so a shorter tip leaves no stale text from an earlier one.
		List<string> wrapped = miscfunctions.WordWrap(text, 48);
		for (int i = 0; i < 5; i++)
		{
			if (i < wrapped.Count){
				helpcon.SetMoveText("line" + i, wrapped[i], true);
			}else{
				helpcon.HideM("line" + i);
			}
		}
		List<string> bs = new List<string>{"Okay", "Thanks", "Close", "Exit"};
		// Picks one of the four close-button captions at random each time the window opens.
		helpcon.SetButtonText("back", bs[UnityEngine.Random.Range(0, bs.Count)]);
		helpcon.ShowAll();
	}
	
	
	/// <summary>
	/// Replaces helpcon with a fresh container. The 880×380 black rectangle over the 900×400 white
	/// one leaves a 10-unit border. The five slots line0–line4 are spaced 40 units apart from y=100
	/// to y=-60, matching the five lines openhelp fills, and the "back" caption set here is
	/// overwritten by openhelp.
	/// </summary>
	public void createhelp()
	{
		helpcon = new FCon(true);

		helpcon.AddMove("white",  0,0, "bg0",0,1, 900f, 400f);
		
		helpcon.AddMoveC(Color.white);
		
		helpcon.AddMove("white",  0,0, "bg0",0,1, 880f, 380f);
		helpcon.AddMoveC(Color.black);
		
		helpcon.AddMove("Help", "fonto", orange, 0, 160, "title", 0.65f);
		helpcon.AddMove("textx", "fonto", Color.white, 0, 100, "line0", 0.35f);
		helpcon.AddMove("text", "fonto", Color.white, 0, 60, "line1", 0.35f);
		helpcon.AddMove("text", "fonto", Color.white, 0, 20, "line2", 0.35f);
		helpcon.AddMove("text", "fonto", Color.white, 0, -20, "line3", 0.35f);
		helpcon.AddMove("text", "fonto", Color.white, 0, -60, "line4", 0.35f);


		helpcon.AddBut("iconx","iconx", 0, -150, -1, "back", true, 0.5f);
		helpcon.AddButText(true, "Cancel", "font", Color.yellow, FLabelAlignment.Center);
	}
	public void completelevel ()
	{
		
		// Each check compares for equality with the level just completed, so a reward is granted
		// only when that exact level is finished.
		if (S.curlevel == 2){
			openhelp(2);
		}
		// The dispersion tip fires once the unlock counter reaches zero or below, but only before
		// the first dispersion.
		if (S.dpforever == 0 && S.tounlockdp <=0){
			openhelp(3);
		}
		
		if (S.dpforever == 2){
			openhelp(5);
		}
		
		// The level thresholds map to allac indexes 0–8, and level 1500 maps to 61.
		if (S.curlevel == 9){
			AddReward(0);
		}
		if (S.curlevel == 25){
			AddReward(1);
		}
		if (S.curlevel == 50){
			AddReward(2);
		}
		if (S.curlevel == 100){
			AddReward(3);
		}
		if (S.curlevel == 200){
			AddReward(4);
		}
		if (S.curlevel == 300){
			AddReward(5);
		}
		if (S.curlevel == 500){
			AddReward(6);
		}
		if (S.curlevel == 750){
			AddReward(7);
		}
		if (S.curlevel == 1000){
			AddReward(8);
		}
		if (S.curlevel == 1500){
			AddReward(61);
		}
		
		// Gathers the internal names of the active party and checks each set of four against it.
		// Several combos can match at once, and AddReward ignores any that were already earned.
		if (S.curlevel == 500){
			List<string> chartar = new List<string>();
			foreach (int ind in S.activechars) {
				chartar.Add(S.gamechars[ind].internalname);
			}
			if (chartar.Contains("ellen") && chartar.Contains("ludendi") && chartar.Contains("barry") && chartar.Contains("trevor")){
				AddReward(25);
			}
			if (chartar.Contains("amadeo") && chartar.Contains("aliceh") && chartar.Contains("ellen") && chartar.Contains("tear")){
				AddReward(26);
			}
			if (chartar.Contains("galvin") && chartar.Contains("ally") && chartar.Contains("brendon") && chartar.Contains("ll")){
				AddReward(27);
			}
			if (chartar.Contains("cereth") && chartar.Contains("ellenalt") && chartar.Contains("ralph") && chartar.Contains("amadeo")){
				AddReward(28);
			}
			if (chartar.Contains("ellen") && chartar.Contains("aliceh") && chartar.Contains("ellenalt") && chartar.Contains("tear")){
				AddReward(29);
			}
			if (chartar.Contains("ludendi") && chartar.Contains("aliceh") && chartar.Contains("tear") && chartar.Contains("mareem")){
				AddReward(30);
			}
			if (chartar.Contains("barry") && chartar.Contains("trevor") && chartar.Contains("cereth") && chartar.Contains("sycamore")){
				AddReward(31);
			}
			if (chartar.Contains("galvin") && chartar.Contains("amadeo") && chartar.Contains("brendon") && chartar.Contains("kilroy")){
				AddReward(62);
			}
		}
		
		
	}
	/// <summary>
	/// Runs one step per call. While rcycletimer is positive it only counts down. A visible popup
	/// is cleared only when rewardmd is set and the left mouse button is held, and otherwise any
	/// existing popup blocks the queue. Entries wait while helpcon is visible.
	/// </summary>
	void rewardcycle ()
	{
		if (rcycletimer > 0){
			rcycletimer--;
			return;
		}
		if (popupbackercon.isvisible && rewardmd && Input.GetMouseButton(0)){
			rewardmd = false;
			popupbackercon.ClearPopUp();
		}else if (popupbackercon.haspopup){
			return;
		}
		popupbackercon.HideAll();
		if (rstoadd.Count == 0 || helpcon.isvisible){
			return;
		}
		// Takes the oldest queued id, or the one AddReward put at the front.
		int id = rstoadd[0];
		rstoadd.RemoveAt(0);
		string title = string.Empty;
		string text = string.Empty;
		Color co = Color.white;
		// Non-negative ids are allac entries, -25 is the offline summary, and -1 to -4 are
		// essences named by -id-1 (for example, -1 is Wisdom and -4 is Ages). Any other negative
		// id takes the next chest item line, and -66 also gets a yellow "Very Rare Item!" title.
		if (id >= 0){
			title = allac[id].title;
			text = allac[id].GetText;
			co = allac[id].textco;
		}else if (id == -25){
			title = "While you were away";
			text = "Your Nexus gathered " + values.pn(gfromsave, false) + "@ and gained " + levelfromsaveload + " levels.";
		}else if (id >= -4){
			title = "Found Essence of " + new string[]{"Wisdom", "Strength", "Serenity", "Ages"}[-id - 1] + "!";
			text = "It now orbits your Nexus.";
			co = fakeblue;
		}else if (chestitemtext.Count > 0){
			if (id == -66){
				title = "Very Rare Item!";
				co = Color.yellow;
			}
			text = chestitemtext[0];
			chestitemtext.RemoveAt(0);
		}
		// Without a title, the text sits alone at y=-200; with a title, the title goes at -182 and
		// the text at -220.
		if (title == string.Empty){
			popupbackercon.AddPop(text, "fonto", co, 0, -200, 9999, 0.27f);
		}else{
			popupbackercon.AddPop(title, "fonto", orange, 0, -182, 9999, 0.35f);
			popupbackercon.AddPop(text, "fonto", co, 0, -220, 9999, 0.27f);
		}
		popupbackercon.ToFront();
		popupbackercon.ShowAll();
	}
	/// <summary>
	/// Hides the HUD containers and lays out all rewards in misccon. Earned rewards show a yellow
	/// title, white requirement text and the entry's own bonus colour, and unearned ones are all
	/// grey. rscroll resets to 0 so the view starts at the first page.
	/// </summary>
	void openrewards ()
	{
		extracon = "reward";
		rscroll = 0;
		misccon.ClearAll();
		topcon.HideAll();
		skillbar.HideAll();
		discon.HideAll();
		HpCon.HideAll();
		misccon = new FCon(true);
		
		misccon.AddMove("white",  0,0, "bg",1,.9f, 1300f, 760f);
		misccon.AddMoveC(Color.black);
		
		misccon.AddMove("Rewards (" + S.aceared.Count + " / " + allac.Count + ")", "fonto", orange, 0, 325, "title", 0.5f);
		for (int i = 0; i < allac.Count; i++)
		{
			bool got = S.aceared.Contains(i);
			// Every 11 entries start a new column 1280 units further right. For example, i=13
			// gives x=1280 and y=255-2×50=155. With 66 entries this produces the six pages named
			// in the fixed label below.
			int x = (i / 11) * 1280;
			int y = 255 - (i % 11) * 50;
			misccon.AddMove(allac[i].title, "fonto", got ? Color.yellow : Color.gray, x - 600, y, "rt" + i, 0.3f, FLabelAlignment.Left);
			misccon.AddMove(allac[i].text, "fonto", got ? Color.white : Color.gray, x - 230, y + 11, "rx" + i, 0.25f, FLabelAlignment.Left);
			misccon.AddMove(allac[i].GetText, "fonto", got ? allac[i].textco : Color.gray, x - 230, y - 13, "rb" + i, 0.25f, FLabelAlignment.Left);
		}
		misccon.AddMove("Page 1 / 6", "fonto", Color.white, 0, -315, "page", 0.3f);
		misccon.AddMove("Click to turn the page", "fonto", Color.gray, 0, -345, "hint", 0.25f);
		
		misccon.AddBut("iconx","iconx", -220, -320, -1, "item", true, 0.5f);
		misccon.AddButText(true, "Items", "fonto", Color.yellow, FLabelAlignment.Center);
		misccon.AddBut("iconx","iconx", 220, -320, -1, "back", true, 0.5f);
		misccon.AddButText(true, "Back", "fonto", Color.yellow, FLabelAlignment.Center);
	}
	/// <summary>
	/// Lists held Nexus items by counting matches in S.nexushelditems against the parallel ids and
	/// names arrays. Essences are counted by the values 0–3 in S.deepbonus, in the same Wisdom…Ages
	/// order that rewardcycle uses. The nine very rare items are ids 1000–1008, and each stays
	/// "???" until it is held.
	/// </summary>
	void openrewardsitem ()
	{
		extracon = "rewarditems";
		misccon.ClearAll();
		misccon = new FCon(true);
		
		misccon.AddMove("white",  0,0, "bg",1,.9f, 1300f, 760f);
		misccon.AddMoveC(Color.black);
		
		misccon.AddMove("Nexus Items", "fonto", orange, 0, 325, "title", 0.5f);
		misccon.AddMove("Items", "fonto", Color.yellow, -600, 250, "h0", 0.35f, FLabelAlignment.Left);
		misccon.AddMove("Essences", "fonto", Color.yellow, -180, 250, "h1", 0.35f, FLabelAlignment.Left);
		misccon.AddMove("Very Rare Items (" + S.veryrarefound + " / 9)", "fonto", Color.yellow, 220, 250, "h2", 0.35f, FLabelAlignment.Left);
		int[] ids = {1, 2, 3, 15, 11, 21, 31};
		string[] names = {"Charged Bolt", "Nether Essence", "Magic Patch", "Shiny Award", "Shining Orb", "Glimmering Beacon", "Otherwordly Lenses"};
		for (int i = 0; i < ids.Length; i++)
		{
			// Counts duplicates, so holding the same item id three times shows "x3".
			int n = S.nexushelditems.FindAll(x => x == ids[i]).Count;
			misccon.AddMove(names[i] + " x" + n, "fonto", n > 0 ? Color.white : Color.gray, -600, 200 - i * 40, "n" + i, 0.28f, FLabelAlignment.Left);
		}
		names = new string[]{"Wisdom", "Strength", "Serenity", "Ages"};
		for (int i = 0; i < names.Length; i++)
		{
			int n = S.deepbonus.FindAll(x => x == i).Count;
			misccon.AddMove("Essence of " + names[i] + " x" + n, "fonto", n > 0 ? fakeblue : Color.gray, -180, 200 - i * 40, "e" + i, 0.28f, FLabelAlignment.Left);
		}
		names = new string[]{"Rare Juice", "Rare Gold Badge", "Rare Ice-9", "Rare Strong Gel", "Rare Warp Wire", "Rare Crate", "Rare Vial", "Rare Silver Badge", "Rare Elixir"};
		for (int i = 0; i < names.Length; i++)
		{
			bool got = S.nexushelditems.Contains(1000 + i);
			misccon.AddMove(got ? names[i] : "???", "fonto", got ? Color.yellow : Color.gray, 220, 200 - i * 40, "v" + i, 0.28f, FLabelAlignment.Left);
		}
		
		misccon.AddBut("iconx","iconx", -220, -320, -1, "reward", true, 0.5f);
		misccon.AddButText(true, "Rewards", "fonto", Color.yellow, FLabelAlignment.Center);
		misccon.AddBut("iconx","iconx", 220, -320, -1, "back", true, 0.5f);
		misccon.AddButText(true, "Back", "fonto", Color.yellow, FLabelAlignment.Center);
	}
	/// <summary>
	/// Duplicates are dropped only for ids already in S.aceared, which only ever receives
	/// non-negative ids, so negative popup ids are queued every time they are added. With tofront
	/// set, the id goes to the head of the queue and is shown next.
	/// </summary>
	public void AddReward (int id, bool tofront = false)
	{
		if (S.aceared.Contains(id)){
			return;
		}
		if (!tofront){
			rstoadd.Add(id);
		}else{
			rstoadd.Insert(0, id);
		}
		// A reward counts as earned as soon as it is queued, before its popup appears. The
		// submitted score is the new earned count, so a third reward submits 3.
		if (id >= 0){
			S.aceared.Add(id);
			S.submitscore("reward", S.aceared.Count);
			topcon.ShowB("reward");
		}
	}
	 
}
