/*
 * Drives the hero screens: the upgrade panel for the selected hero, the reset dialog, the
 * party-selection grid, and cached loading of character text and sprites. createparty builds the
 * misccon container once. openparty and herupclick then show, hide and refill its elements by
 * string key, often with the hero index as a suffix. heroupsel is shared state naming the selected
 * hero. herouplayerbuy picks which set of bulk-purchase buttons is priced. openhreset builds a
 * separate misccon2 dialog, and resetheroes carries out the reset and clears both containers.
 * CharText and CharSprite act as caches: GetCharText and AddSpr fill them from Resources, and
 * FindCharSprite reads them.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

public partial class maingame : MonoBehaviour {

	/// <summary>
	/// Refreshes the upgrade panel for hero x. It stores the selection and sets herupisdirty, shows
	/// the detail elements, and then prices the purchase buttons for the current tier: tier 0
	/// offers 1, 10 and 50 levels, tier 1 offers 500, 5000 and 25000, and tier 2 offers 250k, 500k
	/// and 1M. Each button is enabled when chargestone covers its cost. Through tier 1 it is also
	/// hidden when it would push passivelevel past maxpassivelevel.
	/// </summary>
	void herupclick(int x){
		heroupsel = x;
		
		herupisdirty = true;
		
		misccon.ShowM("bg");
		misccon.ShowM("bgx");
		misccon.ShowM("port");
		misccon.ShowM("name");
		misccon.ShowM("gear");
		misccon.ShowM("desc");
		misccon.ShowM("desc1");
		misccon.ShowM("warning");

		misccon.HideB("reset");
		misccon.ShowB("buy1");
		misccon.ShowB("buy2");
		misccon.ShowB("buy3");

		misccon.ShowM("chargel");

		misccon.SetMoveText("name", S.gamechars[heroupsel].displayname, false,false);
		misccon.SetMoveText("gear", S.gamechars[heroupsel].DisplayGear, false,false);
		misccon.SetMoveText("desc", S.gamechars[heroupsel].skilltextlate, false,false);
		// The balance is rounded before formatting, so a fractional chargestone left by the 90%
		// refund shows as a whole number.
		misccon.ShowM("charge", values.pn(Math.Round(S.chargestone))+"$");
		string temppass = values.pn(S.gamechars[heroupsel].passivelevel);
		// At the cap, "(max!)" is appended to the level text and the balance labels are hidden,
		// since nothing more can be bought.
		if(S.gamechars[heroupsel].passivelevel >= S.gamechars[heroupsel].maxpassivelevel){
			temppass += " (max!)";
			misccon.HideM("charge");
			misccon.HideM("chargel");
		}
		misccon.SetMoveText("desc1", "Level " + temppass,false,false);

		misccon.setMpicture("port", S.gamechars[heroupsel].internalname+"0", false);

		misccon.HideB("mrange");



		// Heroes capped below 500 levels can never use the bulk tiers, so herouplayerbuy is forced
		// back to 0 here. Higher-capped heroes get the "mrange" tier button on mobile and the
		// warning text on other platforms instead.
		if(S.gamechars[heroupsel].maxpassivelevel < 500){
			misccon.HideM("warning");
			herouplayerbuy = 0;
			if(!Application.isMobilePlatform){
				misccon.HideB("mrange");
			}
		}
		else{
			if(Application.isMobilePlatform){
				misccon.ShowB("mrange");
				misccon.HideM("warning");
			}
			else{
				misccon.ShowM("warning");
				misccon.HideB("mrange");
			}
		}




		// Below level 5000, tier-0 prices come from GetPassiveCost. At 5000 and above this block
		// is skipped and its else hides the buttons, and the closed-form block further down
		// re-shows them.
		if((herouplayerbuy == 0 && (S.gamechars[heroupsel].passivelevel < 5000)) ){
		
			costof1 = S.gamechars[heroupsel].GetPassiveCost(1);
			misccon.SetMoveText("cost0", values.pn(costof1)+"$");
			// buy1 needs both enough chargestone and room for one more level. The next check hides
			// it outright when there is no room.
			if(S.chargestone >= costof1 && (S.gamechars[heroupsel].passivelevel+1 <= S.gamechars[heroupsel].maxpassivelevel)){
				misccon.TurnOnB("buy1");
			}
			else{
				misccon.TurnOffB("buy1");
			}
			if(S.gamechars[heroupsel].passivelevel+1 > S.gamechars[heroupsel].maxpassivelevel){
				misccon.HideB("buy1");
				misccon.HideM("cost0");
				misccon.HideM("cost0l");
			}
			else{
				misccon.ShowB("buy1");
				misccon.ShowM("cost0");
				misccon.ShowM("cost0l");
			}
			
			// The ten-level price is the sum of single-level prices at ten consecutive levels.
			// passivelevel is stepped up nine times between calls and then restored to savedlevel,
			// so previewing the price never changes the hero's real level.
			int savedlevel =  S.gamechars[heroupsel].passivelevel;
			costof10 = S.gamechars[heroupsel].GetPassiveCost(1);
			for(int i =0 ; i < 9; i++){
				S.gamechars[heroupsel].passivelevel++;
				costof10 += S.gamechars[heroupsel].GetPassiveCost(1);
			}
			S.gamechars[heroupsel].passivelevel = savedlevel;

			
			
			misccon.SetMoveText("cost1", values.pn(costof10)+"$");
			if(S.chargestone >= costof10 && (S.gamechars[heroupsel].passivelevel+10 <= S.gamechars[heroupsel].maxpassivelevel) ){
				misccon.TurnOnB("buy2");
			}
			else{
				misccon.TurnOffB("buy2");
			}
			if(S.gamechars[heroupsel].passivelevel+10 > S.gamechars[heroupsel].maxpassivelevel){
				misccon.HideB("buy2");
				misccon.HideM("cost1");
				misccon.HideM("cost1l");
			}
			else{
				misccon.ShowB("buy2");
				misccon.ShowM("cost1");
				misccon.ShowM("cost1l");
			}
			
			
			// Same technique as the ten-level price, over fifty levels.
			savedlevel =  S.gamechars[heroupsel].passivelevel;
			costof50 = S.gamechars[heroupsel].GetPassiveCost(1);
			for(int i =0 ; i < 49; i++){
				S.gamechars[heroupsel].passivelevel++;
				costof50 += S.gamechars[heroupsel].GetPassiveCost(1);
			}
			S.gamechars[heroupsel].passivelevel = savedlevel;
			
			
			misccon.SetMoveText("cost2", values.pn(costof50)+"$");
			// Unlike buy1 and buy2, buy3 is enabled on affordability alone. Whether it is visible
			// still depends on the level+50 check below.
			if(S.chargestone >= costof50 ){
				misccon.TurnOnB("buy3");
			}
			else{
				misccon.TurnOffB("buy3");
			}
			if(S.gamechars[heroupsel].passivelevel+50 > S.gamechars[heroupsel].maxpassivelevel){
				misccon.HideB("buy3");
				misccon.HideM("cost2");
				misccon.HideM("cost2l");
			}
			else{
				misccon.ShowB("buy3");
				misccon.ShowM("cost2");
				misccon.ShowM("cost2l");
			}
			
		}
		
		else{
			misccon.HideB("buy2");
			misccon.HideM("cost1");
			misccon.HideM("cost1l");
			
			misccon.HideB("buy3");
			misccon.HideM("cost2");
			misccon.HideM("cost2l");
			
			misccon.HideB("buy1");
			misccon.HideM("cost0");
			misccon.HideM("cost0l");
			
		}
		
		
		
		// From level 5000 on, the price of moving from fromlevel to tolevel is the sum of the
		// integers fromlevel+1 through tolevel, computed as T(to) minus T(from) with
		// T(n)=n(n+1)/2, plus basepassivecost once. Example: from 5000 to 5010 this gives
		// 5001+…+5010 = 50055, plus the base cost. Doubles keep the squared terms from overflowing
		// int.
		if(S.gamechars[heroupsel].passivelevel>=5000){
			if(herouplayerbuy == 0){
				double fromlevel = S.gamechars[heroupsel].passivelevel;
				
				double tolevel = S.gamechars[heroupsel].passivelevel+1;
				double totcost = ( (tolevel)*(tolevel+1) /2) - (fromlevel*(fromlevel+1)/2 );
				totcost += S.gamechars[heroupsel].basepassivecost;
				costof1 = totcost;
		
				misccon.SetMoveText("cost0", values.pn(costof1)+"$");
				// In this branch buy1 is enabled on affordability alone. The cap check that
				// follows only controls whether it is visible.
				if(S.chargestone >= costof1){
					misccon.TurnOnB("buy1");
				}
				else{
					misccon.TurnOffB("buy1");
				}
				if(S.gamechars[heroupsel].passivelevel+1 > S.gamechars[heroupsel].maxpassivelevel){
					misccon.HideB("buy1");
					misccon.HideM("cost0");
					misccon.HideM("cost0l");
				}
				else{
					misccon.ShowB("buy1");
					misccon.ShowM("cost0");
					misccon.ShowM("cost0l");
				}
			
				fromlevel = S.gamechars[heroupsel].passivelevel;
				tolevel = S.gamechars[heroupsel].passivelevel+10;
				totcost = ( (tolevel)*(tolevel+1) /2) - (fromlevel*(fromlevel+1)/2 );
				totcost += S.gamechars[heroupsel].basepassivecost;
				costof10 = totcost;
			
			
				misccon.SetMoveText("cost1", values.pn(costof10)+"$");
				if(S.chargestone >= costof10){
					misccon.TurnOnB("buy2");
				}
				else{
					misccon.TurnOffB("buy2");
				}
				if(S.gamechars[heroupsel].passivelevel+10 > S.gamechars[heroupsel].maxpassivelevel){
					misccon.HideB("buy2");
					misccon.HideM("cost1");
					misccon.HideM("cost1l");
				}
				else{
					misccon.ShowB("buy2");
					misccon.ShowM("cost1");
					misccon.ShowM("cost1l");
				}
			
				fromlevel = S.gamechars[heroupsel].passivelevel;
				tolevel = S.gamechars[heroupsel].passivelevel+50;
				totcost = ( (tolevel)*(tolevel+1) /2) - (fromlevel*(fromlevel+1)/2 );
				totcost += S.gamechars[heroupsel].basepassivecost;
				costof50 = totcost;
			
			
				misccon.SetMoveText("cost2", values.pn(costof50)+"$");
				if(S.chargestone >= costof50){
					misccon.TurnOnB("buy3");
				}
				else{
					misccon.TurnOffB("buy3");
				}
				if(S.gamechars[heroupsel].passivelevel+50 > S.gamechars[heroupsel].maxpassivelevel){
					misccon.HideB("buy3");
					misccon.HideM("cost2");
					misccon.HideM("cost2l");
				}
				else{
					misccon.ShowB("buy3");
					misccon.ShowM("cost2");
					misccon.ShowM("cost2l");
				}
			}
			
			else{
				misccon.HideB("buy2");
				misccon.HideM("cost1");
				misccon.HideM("cost1l");
				
				misccon.HideB("buy3");
				misccon.HideM("cost2");
				misccon.HideM("cost2l");
				
				misccon.HideB("buy1");
				misccon.HideM("cost0");
				misccon.HideM("cost0l");
			}
			
		}
		
		// Tier 1 prices 500, 5000 and 25000 levels with the same triangular-number formula. Each
		// block adds basepassivecost once, however many levels it covers.
		if(herouplayerbuy==1){
			
			double fromlevel = S.gamechars[heroupsel].passivelevel;
			double tolevel = S.gamechars[heroupsel].passivelevel+500;
			double totcost = ( (tolevel)*(tolevel+1) /2) - (fromlevel*(fromlevel+1)/2 );
			totcost += S.gamechars[heroupsel].basepassivecost;
			costof500 = totcost;
			
			
			misccon.SetMoveText("cost500", values.pn(costof500)+"$");
			if(S.chargestone >= costof500){
				misccon.TurnOnB("buy500");
			}
			else{
				misccon.TurnOffB("buy500");
			}
			if(S.gamechars[heroupsel].passivelevel+500 > S.gamechars[heroupsel].maxpassivelevel){
				misccon.HideB("buy500");
				misccon.HideM("cost500");
				misccon.HideM("cost500l");
			}
			else{
				misccon.ShowB("buy500");
				misccon.ShowM("cost500");
				misccon.ShowM("cost500l");
			}
			
			// Reset from the current level rather than chaining from the previous tolevel, so each
			// price is measured from where the hero stands now.
			fromlevel = S.gamechars[heroupsel].passivelevel;
			tolevel = S.gamechars[heroupsel].passivelevel+5000;
			totcost = ( (tolevel)*(tolevel+1) /2) - (fromlevel*(fromlevel+1)/2 );
			totcost += S.gamechars[heroupsel].basepassivecost;
			costof5000 = totcost;
			
			
			misccon.SetMoveText("cost5000", values.pn(costof5000)+"$");
			if(S.chargestone >= costof5000){
				misccon.TurnOnB("buy5000");
			}
			else{
				misccon.TurnOffB("buy5000");
			}
			if(S.gamechars[heroupsel].passivelevel+5000 > S.gamechars[heroupsel].maxpassivelevel){
				misccon.HideB("buy5000");
				misccon.HideM("cost5000");
				misccon.HideM("cost5000l");
			}
			else{
				misccon.ShowB("buy5000");
				misccon.ShowM("cost5000");
				misccon.ShowM("cost5000l");
			}
			
			
			fromlevel = S.gamechars[heroupsel].passivelevel;
			tolevel = S.gamechars[heroupsel].passivelevel+25000;
			totcost = ( (tolevel)*(tolevel+1) /2) - (fromlevel*(fromlevel+1)/2 );
			totcost += S.gamechars[heroupsel].basepassivecost;
			costof25k = totcost;
			
			
			misccon.SetMoveText("cost25k", values.pn(costof25k)+"$");
			if(S.chargestone >= costof25k){
				misccon.TurnOnB("buy25k");
			}
			else{
				misccon.TurnOffB("buy25k");
			}
			if(S.gamechars[heroupsel].passivelevel+25000 > S.gamechars[heroupsel].maxpassivelevel){
				misccon.HideB("buy25k");
				misccon.HideM("cost25k");
				misccon.HideM("cost25kl");
			}
			else{
				misccon.ShowB("buy25k");
				misccon.ShowM("cost25k");
				misccon.ShowM("cost25kl");
			}

			
		}
		else{
			misccon.HideB("buy25k");
			misccon.HideM("cost25k");
			misccon.HideM("cost25kl");
			
			misccon.HideB("buy5000");
			misccon.HideM("cost5000");
			misccon.HideM("cost5000l");
			
			misccon.HideB("buy500");
			misccon.HideM("cost500");
			misccon.HideM("cost500l");
			
		}
		
		// Tier 2 uses the same formula over 250k, 500k and 1M levels. These buttons skip the
		// maxpassivelevel check entirely, so they are always shown and only their enabled state
		// depends on chargestone.
		if(herouplayerbuy==2){
			
			double fromlevel = S.gamechars[heroupsel].passivelevel;
			double tolevel = S.gamechars[heroupsel].passivelevel+250000;
			double totcost = ( (tolevel)*(tolevel+1) /2) - (fromlevel*(fromlevel+1)/2 );
			totcost += S.gamechars[heroupsel].basepassivecost;
			costof250k = totcost;
			
			
			misccon.SetMoveText("cost250k", values.pn(costof250k)+"$");
			if(S.chargestone >= costof250k){
				misccon.TurnOnB("buy250k");
			}
			else{
				misccon.TurnOffB("buy250k");
			}
				misccon.ShowB("buy250k");
				misccon.ShowM("cost250k");
				misccon.ShowM("cost250kl");
			
			
			fromlevel = S.gamechars[heroupsel].passivelevel;
			// For example, from level 1 to 500001 this gives T(500001) - T(1) = 125000750001 - 1 =
			// 125000750000, plus basepassivecost.
			tolevel = S.gamechars[heroupsel].passivelevel+500000;
			totcost = ( (tolevel)*(tolevel+1) /2) - (fromlevel*(fromlevel+1)/2 );
			totcost += S.gamechars[heroupsel].basepassivecost;
			costof500k = totcost;

			
			misccon.SetMoveText("cost500k", values.pn(costof500k)+"$");
			if(S.chargestone >= costof500k){
				misccon.TurnOnB("buy500k");
			}
			else{
				misccon.TurnOffB("buy500k");
			}
				misccon.ShowB("buy500k");
				misccon.ShowM("cost500k");
				misccon.ShowM("cost500kl");
			
			
			fromlevel = S.gamechars[heroupsel].passivelevel;
			tolevel = S.gamechars[heroupsel].passivelevel+1000000;
			totcost = ( (tolevel)*(tolevel+1) /2) - (fromlevel*(fromlevel+1)/2 );
			totcost += S.gamechars[heroupsel].basepassivecost;
			costof1m = totcost;
			
			
			misccon.SetMoveText("cost1m", values.pn(costof1m)+"$");
			if(S.chargestone >= costof1m){
				misccon.TurnOnB("buy1m");
			}
			else{
				misccon.TurnOffB("buy1m");
			}
				misccon.ShowB("buy1m");
				misccon.ShowM("cost1m");
				misccon.ShowM("cost1ml");

			
		}
		else{
			misccon.HideB("buy250k");
			misccon.HideM("cost250k");
			misccon.HideM("cost250kl");
			
			misccon.HideB("buy1m");
			misccon.HideM("cost1m");
			misccon.HideM("cost1ml");
			
			misccon.HideB("buy500k");
			misccon.HideM("cost500k");
			misccon.HideM("cost500kl");
			
		}

	}
	
	
	
	/// <summary>
	/// Builds a fresh misccon2 reset-confirmation dialog on every call, replacing any previous one.
	/// A 900x400 white rectangle under an 880x380 black one leaves a 10-unit white border. The
	/// buttons are keyed "back" and "reset".
	/// </summary>
	public void openhreset(){
		misccon2 = new FCon(true);
		
		misccon2.AddMove("white", 0, 0, "bg0", 0, 1, 900,400);
		misccon2.AddMoveC(Color.white);
		
		misccon2.AddMove("white", 0, 0, "bg0", 0, 1, 880,380);
		misccon2.AddMoveC(Color.black);
		
		misccon2.AddMove("Reset", "fonto",orange, 0, 160, "title", .65f, FLabelAlignment.Center);
		
		// The refund shown is 90% of SpentOnheroes, the same factor resetheroes credits. For
		// example, 1000 spent shows 900$.
		string refund = values.pn(S.SpentOnheroes*0.9f);
		
		misccon2.AddMove("Send your heroes home, and regain ", "fonto",Color.white, 0, 60, "line0", .4f, FLabelAlignment.Center);
		misccon2.AddMove(refund+"$", "fonto",Color.white, 0, 10, "line1", .4f, FLabelAlignment.Center);
		
		
		misccon2.AddBut("iconx", "iconx", -220, -150, -1, "back", true,.5f,-1,-1);
		misccon2.AddButText(true,"Cancel", "font", Color.yellow, FLabelAlignment.Center, 0, 0);
		
		misccon2.AddBut("iconx", "iconx", 220, -150, -1, "reset", true,.5f,-1,-1);
		misccon2.AddButText(true,"Reset", "font", Color.yellow, FLabelAlignment.Center, 0, 0);
		
	}
	/// <summary>
	/// Carries out the reset. It credits the refund, returns every bought hero to unbought at
	/// passive level 1 with spentonpassive cleared, and empties the party. It then tears down both
	/// screen containers and returns the top bar to its pre-hero state.
	/// </summary>
	void resetheroes(){
	
		S.chargestone += S.SpentOnheroes*.9f;
		
	
		
		for(int i =0; i < S.gamechars.Count; i++){
			if(S.gamechars[i].isbought){
				S.gamechars[i].isbought = false;
				// Only heroes with isbought set are touched. Unbought heroes keep whatever values
				// they already had.
				S.gamechars[i].spentonpassive = 0;
				S.gamechars[i].passivelevel = 1;
			}
		}
		
		
		// activechars is cleared before SetActiveHeroes so that no index of a now-unbought hero
		// survives in the party.
		S.activechars.Clear();
		SetActiveHeroes();

		
		misccon2.ClearAll();
		misccon2.HideAll();
		
		misccon.ClearAll();
		misccon.HideAll();
		
		extracon="";
		
		UpdateDisplay();
		
		S.heroreroll(false);
		
		
		topcon.HideB("party");
		topcon.HideB("heroup");
		
		// tounlockdp is set back to 5, and the disperse button replaces the party and hero-upgrade
		// buttons hidden just above.
		S.tounlockdp = 5;
		
		topcon.ShowB("disperse");
		
	}
	
	
	
	/// <summary>
	/// Opens the party screen with hero id in the detail area, or with no detail when id is -1. It
	/// hides the skill bar, the displays and the top bar first, then sets each grid slot's
	/// visibility from its bought and party state.
	/// </summary>
	public void openparty(int id){
		heroupsel = id;
		
		skillbar.HideAll();
		discon.HideAll();
		HpCon.HideAll();
		
		topcon.HideAll();


		if(heroupsel == -1){
			misccon.HideM("bg");
			misccon.HideM("bgx");
			misccon.HideM("port");
			misccon.HideM("name");
			misccon.HideM("gear");
			misccon.HideM("desc");
			misccon.HideM("desc1");
			misccon.HideM("desc2");
			misccon.HideM("desc3");
			misccon.HideM("s0");
			misccon.HideM("s1");
			misccon.HideM("s2");
		}
		else{
			misccon.ShowM("bg");
			misccon.ShowM("bgx");
			misccon.ShowM("port", null, S.gamechars[heroupsel].internalname+"0");
			misccon.ShowM("name", S.gamechars[heroupsel].displayname);
			misccon.ShowM("gear", S.gamechars[heroupsel].DisplayGear);
			misccon.ShowM("desc", "Active Skill: "+S.gamechars[heroupsel].activename);
			misccon.ShowM("desc1", S.gamechars[heroupsel].ActiveTextDur);
			misccon.ShowM("s0", "Damage Scale: "+S.gamechars[heroupsel].DamageScale);
			misccon.ShowM("s1", "Endurance Scale: "+S.gamechars[heroupsel].EndScale);
			misccon.ShowM("s2", "Luck Scale: "+S.gamechars[heroupsel].LuckScale);
			
			// infotext is wrapped at 58 characters and only the first two lines are shown. desc3
			// is hidden when the text fits on one line.
			List<string> lines = miscfunctions.WordWrap(S.gamechars[heroupsel].infotext, 58);
			misccon.ShowM("desc2", lines[0]);
				
			if(lines.Count > 1){
					misccon.ShowM("desc3", lines[1]);
			}
			else{
					misccon.HideM("desc3");
			}
				
			
		}

		// Grid elements carry the hero index as a suffix, matching the keys createparty gave them.
		// A bought hero always shows its portrait and button, and shows the "In Party" label only
		// if its index is in activechars. An unbought hero has all three hidden.
		for(int i =0; i < S.gamechars.Count; i++){
			if(S.gamechars[i].isbought){
				misccon.ShowM("ip"+i);
				misccon.ShowB("char"+i);
				misccon.ShowM("cport"+i);
				
				if(S.activechars.Contains(i)){
					misccon.ShowM("ip"+i);
				}
				else{
					misccon.HideM("ip"+i);
				}
				misccon.ShowM("cport"+i);
				
			}
			else{
				
				misccon.HideM("ip"+i);
				
				misccon.HideB("char"+i);
				
				misccon.HideM("cport"+i);
				
			}
		}
		
		misccon.ShowAll();
	}
	
	
	
	
	/// <summary>
	/// Builds the party screen into a new misccon. Heroes fill a grid of up to 3 rows by 6 columns
	/// starting at (-595, 255), stepping 220 across and 165 down. A shared detail panel sits along
	/// the bottom.
	/// </summary>
	void createparty(){

			int o = 0;
			
			int bighor = -595;
			int bigver = 255;
			int wide = 220;
			int ver = 165;
			
			misccon = new FCon(true);
		
			misccon.AddMove("white", 0, 0, "xbbb", 1, .25f, 1300,900);
			misccon.AddMoveC(Color.black);
			
			misccon.AddBut("iconx", "iconx", 580, 340, -1, "x", true,.25f,-1,-1);
		

			
			misccon.AddMove("Click twice to Add to / Remove from party (max: 4)", "fonto",orange, -50, 340, "title", .45f, FLabelAlignment.Center);
			misccon.AddMove("Swapping in a party member will give their active ability a 10 minute cooldown", "fonto",Color.white, -50, -280, "x", .3f, FLabelAlignment.Center);
			
			
			// o counts heroes placed. The inner break and the outer o < Count test stop placement
			// once every hero has a slot. For example, 8 heroes fill six slots in row one and two
			// in row two, and any hero past the 18th gets no slot.
			for(int i=0;i<3 && o < S.gamechars.Count;i++){
				for(int j=0;j<6;j++){
					misccon.AddBut("blank","blank",bighor, bigver-20, -1, "charb"+o,true,1,150,140);
					
					misccon.AddMove(S.gamechars[o].internalname+"0", bighor, bigver, "cport"+o, .4f, 1,0,0 );
					misccon.AddBut(S.gamechars[o].internalname+"0", S.gamechars[o].internalname+"0", bighor, bigver, -1, "char"+o,true,.35f,-1,-1);
					// Heroes at index 16 and above get a smaller name label, 0.35 instead of 0.45.
					if(o < 16){
						misccon.AddButText(true,S.gamechars[o].displayname, "fonto", Color.yellow, FLabelAlignment.Left, -40, -30, .45f);
					}
					else{
						misccon.AddButText(true,S.gamechars[o].displayname, "fonto", Color.yellow, FLabelAlignment.Left, -40, -30, .35f);
					}
					misccon.AddMove("In Party", "fonto", Color.green, bighor, bigver - 65, "ip"+o, .3f, FLabelAlignment.Left);
					
					o++;
					if(o == S.gamechars.Count){
						break;
					}
					bighor+= wide;
					
				}
				bigver-=ver;
				bighor = -595;
			}
			
			// The detail panel is a 1300x205 white rectangle under a 1300x190 black one. Its
			// "name", "Desc" and portrait contents are placeholders that openparty and herupclick
			// overwrite before showing them.
			misccon.AddMove("white", 0, -270, "bg", 1, 1, 1300,205);
			misccon.AddMoveC(Color.white);
			misccon.AddMove("white", 0, -270, "bgx", 1, .85f, 1300,190);
			misccon.AddMoveC(Color.black);
			misccon.AddMove("ellen0",-585, -250, "port", .5f,1,0,0);
			misccon.AddMove("name", "font",Color.yellow, -515, -195,  "name", .4f,FLabelAlignment.Left );
			misccon.AddMove("name", "font",fakeblue, -250, -195,  "gear", .4f,FLabelAlignment.Left );
			misccon.AddMove("Desc", "fonto",Color.green, -500, -310,  "desc", .3f,FLabelAlignment.Left );
			misccon.AddMove("Desc", "fonto",Color.white, -500, -340,  "desc1", .3f,FLabelAlignment.Left );
			misccon.AddMove("Desc", "fonto",Color.white, -500, -235,  "desc2", .3f,FLabelAlignment.Left );
			misccon.AddMove("Desc", "fonto",Color.white, -500, -270,  "desc3", .3f,FLabelAlignment.Left );
			misccon.AddMove("Desc", "fonto", topther, 630, -205,  "s0", .3f,FLabelAlignment.Right );
			misccon.AddMove("Desc", "fonto", Color.cyan, 630, -235,  "s1", .3f,FLabelAlignment.Right );
			misccon.AddMove("Desc", "fonto", Color.magenta, 630, -265,  "s2", .3f,FLabelAlignment.Right );

		}

	
	/// <summary>
	/// Returns the text asset for cname, checking the CharText cache first and otherwise loading
	/// from Resources under char/sheet/. Only successful loads are cached, so a missing name is
	/// looked up and logged again on every call, and the result is null.
	/// </summary>
	public UnityEngine.TextAsset GetCharText(string cname){
		
		TextAsset sheet = CharText.Find(x => x.name ==  cname);
		
		if(sheet != null){
			return sheet;
		}
		
		sheet = Resources.Load<TextAsset>("char/sheet/"+cname);
		
		if(sheet == null){
			Debug.Log("no text: "+cname);
		}
		else
			CharText.Add(sheet);
		
		return sheet;
		
	}
	
	/// <summary>
	/// Registers sprites for the single sheet "testsp".
	/// </summary>
	void LoadSpr(){
		AddSpr("testsp");

		
	}
	
	
	/// <summary>
	/// Loads every sprite for name into one SpritePart and stores it in CharSprite under name. If
	/// char/sheet/name has no sprites, numbered sheets name0, name1, … are read in order until one
	/// comes back empty. For example, with name0 and name1 present, both are merged and the attempt
	/// at name2 ends the loop.
	/// </summary>
	void AddSpr(string name){
		Sprite[] ASp;

		SpritePart x = new SpritePart ();

		bool ismulti = false;
		int multinum = 0;
		
		ASp = Resources.LoadAll<Sprite>("char/sheet/"+name);

		// If neither name nor name0 exists, the name is logged and nothing is added to CharSprite,
		// so later lookups by this type fail.
		if(ASp.Length == 0){
			ASp = Resources.LoadAll<Sprite>("char/sheet/"+name+"0");
			if(ASp.Length == 0){
				Debug.Log("could not find: "+name);
				return;
			}
			ismulti = true;
		}
		do{
		for(int i =0; i < ASp.Length; i++){
			x.spr.Add(ASp[i]);
		}
		
		
		if(ismulti){
			multinum++;
			
			ASp = Resources.LoadAll<Sprite>("char/sheet/"+name+multinum.ToString());
			if(ASp.Length <= 0){
				break;
			}
		}
		}while(ismulti);
		
		
		CharSprite.Add (name, x);

		
	}
	/// <summary>
	/// Looks up a sprite by sheet key and sprite name. An unknown key lands in the catch, which
	/// logs and returns null. A known key with no matching sprite name returns null from Find
	/// without logging.
	/// </summary>
	public Sprite FindCharSprite(string type, string name){
		Sprite CSpr;
		try{
			CSpr = CharSprite[type].spr.Find(x=>x.name == name);
		}
		catch{
			CSpr = null;
			Debug.Log("Could not find " + type + " : " + name);
		}
		return CSpr;
	}
	
}
