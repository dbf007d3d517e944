/*
 * Runs the chest-opening loot flow, scene and UI setup at startup, the golden reaper bonus, and
 * the rewarded-video bonus prompt for the main game component. ChestOpen consumes ids from the
 * front of S.wtodrop, applies each through its switch, gives gear to a random bought hero via
 * PickUpItemText, and launches pooled loot sprites via Lootsplode. cheststatus is shared with
 * TurnOnChest and TurnOffChest: -1 hidden, 0 shown and closed, 1 opening. Awake publishes this
 * instance to values.mm and loads sprites. Start then builds the save, scene markers, Futile
 * containers and coroutines, and finally loads any stored save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public partial class maingame : MonoBehaviour {

	/// <summary>
	/// Reads S.wtodrop[0] with no count check, so it must only be started while at least one drop
	/// is queued. Normal mode opens one item per call; fast mode drains the whole queue and shows a
	/// name tally instead of per-item stories.
	/// </summary>
	IEnumerator ChestOpen(){
		
		// Moves the first later id of 1000 or more to the front so a very rare item is opened
		// before the rest; e.g. [2, 5, 1003] becomes [1003, 5, 2]. Index 0 is not tested, so
		// [1001, 1003] becomes [1003, 1001].
		for(int x=1; x<S.wtodrop.Count; x++){
			if(S.wtodrop[x]>=1000){
				int swap=S.wtodrop[0];
				S.wtodrop[0]=S.wtodrop[x];
				S.wtodrop[x]=swap;
				break;
			}
		}
		// While cheststatus is 1, TurnOnChest returns early, so a new drop cannot reset the chest
		// sprite mid-open.
		cheststatus=1;
		chestbody.sprite=chestspr[1];
		chestwarning.enabled=false;
		List<usedskill> sumofall = new List<usedskill>();
		string tempitemname="";
		bool fastmode=false;
		// Fast mode starts when Left Shift is held, when more than 14 drops are queued, or on
		// mobile with more than 4.
		if(Input.GetKey(KeyCode.LeftShift) || S.wtodrop.Count>14 ||
			(Application.isMobilePlatform && S.wtodrop.Count>4)){
			fastmode=true;
			rcycletimer=10;
		}
		if(Input.GetKey(KeyCode.LeftControl)){
			rcycletimer=10;
			fastmode=true;
		}
		// A very rare item at the front always opens singly, even with Shift or Ctrl held, though
		// rcycletimer keeps the 10 set above.
		if(S.wtodrop[0]>=1000){
			fastmode=false;
		}
		
		int itemsfound=0;
		int itemdropped;
		// The loop body runs once in normal mode; in fast mode it repeats until the queue is
		// empty. itemdropped ends holding the last id processed.
		do{
		itemsfound++;
		tempitemname="";
		itemdropped = S.wtodrop[0];
		// Computed for every id but only shown in the gear messages.
		double itemdmg = values.GetItemDmg (S.wtodrop [0]);
		string geartext = " +"+values.pn(itemdmg,false)+" Attack!";
		switch(S.wtodrop[0]){
		// Negative ids are essences: each adds an index to S.deepbonus (-4→3, -3→0, -2→1, -1→2),
		// which is later passed to mainc.setorbits. These calls go through values.mm, not this
		// instance directly.
		case -4:
			values.mm.AddReward(-4, false);
			Lootsplode("gem5");
			S.deepbonus.Add(3);
			tempitemname="Essence of Ages";
			break;
		case -3:
			values.mm.AddReward(-1, false);
			Lootsplode("gem1");
			S.deepbonus.Add(0);
			tempitemname="Essence of Wisdom";
			break;
		case -2:
			values.mm.AddReward(-2, false);
			Lootsplode("gem3");
			S.deepbonus.Add(1);
			tempitemname="Essence of Strength";
			break;
		case -1:
			values.mm.AddReward(-3, false);
			Lootsplode("gem4");
			S.deepbonus.Add(2);
			tempitemname="Essence of Serenity";
			break;
		// Gear ids 0–10 and 600–605 share one pattern: message with attack bonus, then
		// PickUpItemText adds GetItemDmg of the front id to a random bought hero's gearlevel. An
		// id with no case still counts in itemsfound and is removed, with an empty name in the
		// fast-mode tally.
		case 0:
			chestitemtext.Add(("Found Common Gear!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Common Gear",fastmode);
			Lootsplode("cgear");
			tempitemname="Common Gear";
			break;
		case 1:
			chestitemtext.Add(("Found Magic Gear!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Magic Gear",fastmode);
			Lootsplode("mgear");
			tempitemname="Magic Gear";
			break;
		case 2:
			chestitemtext.Add(("Found Rare Gear!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Rare Gear",fastmode);
			Lootsplode("rgear");
			tempitemname="Rare Gear";
			break;
		case 3:
			chestitemtext.Add(("Found Legendary Gear!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Legendary Gear",fastmode);
			Lootsplode("lgear");
			tempitemname="Legendary Gear";
			break;
		case 4:
			chestitemtext.Add(("Found Artifact Gear!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Artifact Gear",fastmode);
			Lootsplode("agear");
			tempitemname="Artifact Gear";
			break;
		case 5:
			chestitemtext.Add(("Found Ephemeral Edge!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Ephemeral Edge",fastmode);
			Lootsplode("gearx0");
			tempitemname="Ephemeral Edge";
			break;
		case 6:
			chestitemtext.Add(("Found Wraithblade!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Wraithblade",fastmode);
			Lootsplode("gearx1");
			tempitemname="Wraithblade";
			break;
		case 7:
			chestitemtext.Add(("Found Dreamspawn Carnifax!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Dreamspawn Carnifax",fastmode);
			Lootsplode("gearx2");
			tempitemname="Dreamspawn Carnifax";
			break;
		case 8:
			chestitemtext.Add(("Found Magic Mitten!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Magic Mitten",fastmode);
			Lootsplode("mitten0");
			tempitemname="Magic Mitten";
			break;
		case 9:
			chestitemtext.Add(("Found Mahem Mitten!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Mahem Mitten",fastmode);
			Lootsplode("mitten1");
			tempitemname="Mahem Mitten";
			break;
		case 10:
			chestitemtext.Add(("Found Marvelous Mitten!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Marvelous Mitten",fastmode);
			Lootsplode("mitten2");
			tempitemname="Marvelous Mitten";
			break;
		// Divine Salve gets no attack text because PickUpItemText doubles the hero's gearlevel
		// instead of adding to it.
		case 500:
			chestitemtext.Add(("Found Divine Salve! One heroes's attack increased 2x!"));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Divine Salve",fastmode);
			Lootsplode("divine");
			tempitemname="Divine Salve";
			break;
		case 600:
			chestitemtext.Add(("Found Monster Masher!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Monster Masher",fastmode);
			Lootsplode("hammer0");
			tempitemname="Monster Masher";
			break;
		case 601:
			chestitemtext.Add(("Found Monster Smasher!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Monster Smasher",fastmode);
			Lootsplode("hammer1");
			tempitemname="Monster Smasher";
			break;
		case 602:
			chestitemtext.Add(("Monsterbane!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Monsterbane",fastmode);
			Lootsplode("hammer2");
			tempitemname="Monsterbane";
			break;
		case 603:
			chestitemtext.Add(("Found Sword of the Day!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Sword of the Day",fastmode);
			Lootsplode("fw0");
			tempitemname="Sword of the Day";
			break;
		case 604:
			chestitemtext.Add(("Found Sword of the Night!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Sword of the Night",fastmode);
			Lootsplode("fw1");
			tempitemname="Sword of the Night";
			break;
		case 605:
			chestitemtext.Add(("Found Sword of Dreams!"+geartext));
			AddReward(-30, false);
			PickUpItemText(S.wtodrop[0],"Sword of Dreams",fastmode);
			Lootsplode("fw2");
			tempitemname="Sword of Dreams";
			break;
		// These nexus items store a different id from the drop id: 11→1, 12→2, 13→3, 15→15, 21→11,
		// 31→21, 41→31. Only the health items (12, 13) call S.GetNexusMaxHp after adding.
		case 11:
			chestitemtext.Add(("Found Charged Bolt! Imbue Damage +"+System.Math.Round(values.nexusitemdmg*100,0)+"%"));
			AddReward(-30, false);
			S.nexushelditems.Add(1);
			Lootsplode("lightning");
			tempitemname="Charged Bolt";
			break;
		case 12:
			chestitemtext.Add(("Found Nether Essence! Nexus Health +"+System.Math.Round(values.nexusitemhp*100,0)+"%"));
			AddReward(-30, false);
			S.nexushelditems.Add(2);
			S.GetNexusMaxHp();
			Lootsplode("essence");
			tempitemname="Nether Essence";
			break;
		case 13:
			chestitemtext.Add(("Found Magic Patch! Nexus Health +"+System.Math.Round(values.nexusitemhp2*100,0)+"%"));
			AddReward(-30, false);
			S.nexushelditems.Add(3);
			S.GetNexusMaxHp();
			Lootsplode("magicpatch");
			tempitemname="Magic Patch";
			break;
		case 15:
			chestitemtext.Add(("Found Shiny Award! Experience earned +"+System.Math.Round(values.nexusitemexp1*100,0)+"%"));
			AddReward(-30, false);
			S.nexushelditems.Add(15);
			Lootsplode("trophy");
			tempitemname="Shiny Award";
			break;
		case 21:
			chestitemtext.Add(("Found Shining Orb! Imbue Damage +"+System.Math.Round(values.nexusitemdmgt2*100,0)+"%"));
			AddReward(-30, false);
			S.nexushelditems.Add(11);
			Lootsplode("shiningorb");
			tempitemname="Shining Orb";
			break;
		case 31:
			chestitemtext.Add(("Found Glimmering Beacon! Imbue Damage +"+System.Math.Round(values.nexusitemdmgt3*100,0)+"%"));
			AddReward(-30, false);
			S.nexushelditems.Add(21);
			Lootsplode("btorch");
			tempitemname="Glimmering Beacon";
			break;
		case 41:
			chestitemtext.Add(("Found Otherwordly Lenses! Imbue Damage +"+System.Math.Round(values.nexusitemdmgt4*100,0)+"%"));
			AddReward(-30, false);
			S.nexushelditems.Add(31);
			Lootsplode("lens");
			tempitemname="Otherwordly Lenses";
			break;
		// Very rare items 1000–1008 are stored in S.nexushelditems under their own drop id. Of
		// these, only 1000 recomputes nexus max HP.
		case 1000:
			chestitemtext.Add(("Found Rare Juice! Nexus Max HP +100%"));
			AddReward(-66, false);
			S.nexushelditems.Add(S.wtodrop[0]);
			Lootsplode("hppotion2");
			tempitemname="Rare Juice";
			S.GetNexusMaxHp();
			break;
		case 1001:
			chestitemtext.Add(("Found Rare Gold Badge! Experienced gained +100%"));
			AddReward(-66, false);
			S.nexushelditems.Add(S.wtodrop[0]);
			Lootsplode("badgegold");
			tempitemname="Rare Gold Badge";
			break;
		case 1002:
			chestitemtext.Add(("Found Rare Ice-9! Gemstones droppped +100%"));
			AddReward(-66, false);
			S.nexushelditems.Add(S.wtodrop[0]);
			Lootsplode("ice9");
			tempitemname="Rare Ice-9";
			break;
		case 1003:
			chestitemtext.Add(("Found Rare Strong Gel! DPS +100%"));
			AddReward(-66, false);
			S.nexushelditems.Add(S.wtodrop[0]);
			Lootsplode("gel");
			tempitemname="Rare Strong Gel";
			break;
		case 1004:
			chestitemtext.Add(("Found Rare Warp Wire! Rollover experience increased 10%."));
			AddReward(-66, false);
			S.nexushelditems.Add(S.wtodrop[0]);
			Lootsplode("thread");
			tempitemname="Rare Warp Wire";
			break;
		case 1005:
			chestitemtext.Add(("Found Rare Crate! Item drop rate +10%"));
			AddReward(-66, false);
			S.nexushelditems.Add(S.wtodrop[0]);
			Lootsplode("box");
			tempitemname="Rare Crate";
			break;
		case 1006:
			chestitemtext.Add(("Found Rare Vial! All monster max health -10%"));
			AddReward(-66, false);
			S.nexushelditems.Add(S.wtodrop[0]);
			Lootsplode("vial");
			tempitemname="Rare Vial";
			break;
		case 1007:
			chestitemtext.Add(("Found Rare Silver Badge! Rare enemies appear 5% more often."));
			AddReward(-66, false);
			S.nexushelditems.Add(S.wtodrop[0]);
			Lootsplode("badgesilver");
			tempitemname="Rare Silver Badge";
			break;
		case 1008:
			chestitemtext.Add(("Found Rare Elixir! All active ability durations +5 seconds."));
			AddReward(-66, false);
			S.nexushelditems.Add(S.wtodrop[0]);
			Lootsplode("rejuv");
			tempitemname="Rare Elixir";
			break;
		}
		// S.veryrarefound is capped at 9 before it is submitted. Because the equality test runs
		// after the cap, AddReward(63) fires on the ninth very rare item and again on every one
		// after it.
		if(S.wtodrop[0]>=1000){
				S.veryrarefound++;
				if(S.veryrarefound>=9){
						S.veryrarefound=9;
				}
				S.submitscore ("veryrare", S.veryrarefound);
				Debug.Log (S.veryrarefound);
				if(S.veryrarefound==9){
					AddReward(63,false);
				}
		}
		// Fast mode tallies by display name, using the usedskill second field as a count; e.g.
		// three Common Gear drops give one entry with count 3.
		if(fastmode){
			usedskill tally = sumofall.Find(delegate(usedskill x){ return x.name==tempitemname;});
			if(tally==null){
				sumofall.Add(new usedskill(tempitemname,1));
			}else{
				tally.activeseconds+=1;
			}
		}
		// The front entry is removed even when no case matched, so unknown ids cannot stall the
		// loop.
		S.wtodrop.RemoveAt(0);
		}while(fastmode && S.wtodrop.Count>0);
		// After draining, the chest is hidden and any per-item popups, pending rstoadd entries and
		// messages are cleared. Summary lines are then built, flushing after the 4th, 8th, 12th
		// and 16th names and after the last; e.g. 6 names give two lines holding 4 and 2. Names
		// past the 16th all share the final line.
		if(fastmode){
				mainc.setorbits(S.deepbonus);
				TurnOffChest();
				rstoadd.Clear();
				rcycletimer=0;
				popupbackercon.ClearPopUp();
				chestitemtext.Clear();
				string summary = "Items: ";
				for(int x=0; x<sumofall.Count; x++){
					summary+=sumofall[x].name+"("+sumofall[x].activeseconds+") ";
					if(x==3 || x==7 || x==11 || x==15 || x==sumofall.Count-1){
						chestitemtext.Add(summary);
						AddReward(-51,false);
						summary="Items: ";
					}
				}
		}
		// With Left Control held, queued text is dropped unless the last item opened was very
		// rare, so those announcements stay visible.
		if(Input.GetKey(KeyCode.LeftControl) && itemdropped<1000){
			rstoadd.Clear();
			popupbackercon.ClearPopUp();
			chestitemtext.Clear();
		}
		// Each threshold reward is requested again on every open once the lifetime count has
		// passed it, not only when it is first crossed.
		S.wdroppedforever+=itemsfound;
		if(S.wdroppedforever>=25){
			values.mm.AddReward(57, false);
		}
		if(S.wdroppedforever>=100){
			values.mm.AddReward(58, false);
		}
		if(S.wdroppedforever>=500){
			values.mm.AddReward(59, false);
		}
		if(S.wdroppedforever>=5000){
			values.mm.AddReward(60, false);
		}
		S.submitscore ("allitems", S.wdroppedforever);
		// Ids 0–9 then wait until the popup backer is hidden, plus 0.25 s. Id 10 and all other ids
		// move on after the single second.
		yield return new WaitForSeconds(1.0f);
		if(itemdropped>=0 && itemdropped<10){
				while(popupbackercon.isvisible)
				{
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForSeconds(0.25f);
		}
		// In normal mode essences update the orbits here; fast mode already did it above.
		if(itemdropped<0){
			mainc.setorbits(S.deepbonus);
		}
		// Drops queued during the waits keep the chest shown with its warning; otherwise it is
		// hidden again (status -1).
		cheststatus=0;
		if(S.wtodrop.Count==0){
			TurnOffChest();
		}else{
			chestwarning.enabled=true;
			chestbody.sprite=chestspr[0];
		}
	}
	/// <summary>
	/// Picks a random bought hero and applies the item, then in normal mode queues a flavour line.
	/// With no bought heroes it only logs, so the gear bonus is lost. In fast mode it returns right
	/// after the gear change.
	/// </summary>
	private void PickUpItemText(int itemid,string source, bool fastmode){
		List<ichar> bh = S.gamechars.FindAll (delegate(ichar x){ return x.isbought;});
		if(bh.Count==0){
			Debug.Log("zero heroes?");
			return;
		}
		ichar taker = bh[Random.Range(0,bh.Count)];
		if(itemid==500){
			taker.gearlevel*=2;
		}else{
			// Reads S.wtodrop[0] rather than itemid; ChestOpen always passes S.wtodrop[0], so both
			// name the same drop.
			double itemdmg = values.GetItemDmg (S.wtodrop [0]);
			taker.gearlevel += itemdmg;
		}
		if(fastmode){
			return;
		}
		// With one or two heroes only the plain line is used; the stories need a second hero,
		// drawn after the taker is removed, so other is never the taker.
		if(bh.Count<=2){
			chestitemtext.Add(taker.displayname+" took the "+source+".");
			AddReward(-31, false);
			return;
		}
		bh.Remove(taker);
		// The integer Random.Range excludes its upper bound, giving stories 0–19, one per case
		// below. The pns entries 0–3 are spliced into the text by index.
		int story = UnityEngine.Random.Range(0, 20);
		ichar other = bh[Random.Range(0,bh.Count)];
		switch(story){
		case 0:
			chestitemtext.Add(taker.displayname+" took the "+source+".");
			break;
		case 1:
			chestitemtext.Add(other.displayname+" gave the "+source+" to "+taker.displayname+", hoping it would improve their friendship.");
			break;
		case 2:
			chestitemtext.Add(taker.displayname+" grabbed the "+source+" while nobody was looking.");
			break;
		case 3:
			chestitemtext.Add("After some debate, the group gave the "+source+" to "+taker.displayname+".");
			break;
		case 4:
			chestitemtext.Add(taker.displayname+" snatched up the "+source+" while everyone was fighting a monster.");
			break;
		case 5:
			chestitemtext.Add(other.displayname+" almost picked up the "+source+", but "+taker.displayname+" stole it away.");
			break;
		case 6:
			chestitemtext.Add(other.displayname+" misplaced the "+source+", but "+taker.displayname+" found it later.");
			break;
		case 7:
			chestitemtext.Add("While everyone was looking to the Nexus for help, "+taker.displayname+" grabbed the "+source+".");
			break;
		case 8:
			chestitemtext.Add(other.displayname+" stole the "+source+" and gave it to "+taker.displayname+", "+other.pns[0]+" best friend in the world.");
			break;
		case 9:
			chestitemtext.Add(other.displayname+" and "+taker.displayname+" fought over the "+source+", and "+taker.displayname+" won.");
			break;
		case 10:
			chestitemtext.Add(taker.displayname+" promised "+other.displayname+" a favor later if "+other.pns[1]+" let "+taker.pns[2]+" have the "+source+".");
			break;
		case 11:
			chestitemtext.Add(taker.displayname+" and "+other.displayname+" flipped a coin for the "+source+", and "+taker.displayname+" won.");
			break;
		case 12:
			chestitemtext.Add(other.displayname+" gave "+taker.displayname+" the "+source+" to cheer "+taker.pns[2]+" up.");
			break;
		case 13:
			chestitemtext.Add(taker.displayname+" pretended to cry so that "+other.displayname+" would give "+taker.pns[2]+" the "+source+".");
			break;
		case 14:
			chestitemtext.Add(taker.displayname+" claimed there was a huge monster attacking, then grabbed the "+source+".");
			break;
		case 15:
			chestitemtext.Add(other.displayname+" gave "+taker.displayname+" the "+source+" to pay off "+other.pns[0]+" debts.");
			break;
		case 16:
			chestitemtext.Add(other.displayname+" grabbed the "+source+", but "+taker.displayname+" bit "+other.pns[0]+" hand and took it for "+taker.pns[3]+".");
			break;
		case 17:
			chestitemtext.Add(taker.displayname+" put "+other.displayname+" in a headlock until "+other.pns[1]+" handed over the "+source+".");
			break;
		case 18:
			chestitemtext.Add(other.displayname+" distracted everyone while "+taker.displayname+" smuggled away the "+source+".");
			break;
		case 19:
			chestitemtext.Add(taker.displayname+" told everyone "+taker.pns[1]+" needed the "+source+" for "+taker.pns[0]+" sick friend.");
			break;
		}
		AddReward(-31, false);
	}
	/// <summary>
	/// Shows one bouncing loot sprite chosen by name from chestspr. If every pooled chestbounce is
	/// active, the sprite is silently skipped, so the pool size caps how many show at once.
	/// </summary>
	void Lootsplode(string type){
		Sprite spr = chestspr.Find (delegate(Sprite x){ return x.name == type;});
		if(spr==null){
			Debug.Log("could not find: "+type);
			return;
		}
		chestbounce bounce = chestitems.Find (delegate(chestbounce x){ return !x.isactive;});
		if(bounce==null){
			return;
		}
		bounce.spbody.sprite=spr;
		bounce.TurnOn(chestbody.transform.position);
	}
	/// <summary>
	/// Activates up to count idle pooled gems of the given type at pos. It stops at the first
	/// shortage, so fewer may appear than requested.
	/// </summary>
	void AddPopupc(string type, int count, Vector3 pos){
		for(int i=0;i<count;i++){
			cbounce bounce = gemitems.Find (delegate(cbounce x){ return !x.isactive && x.mytype==type;});
			if(bounce==null){
				return;
			}
			bounce.TurnOn(pos);
		}
	}
	/// <summary>
	/// Position of the "upres" marker found by WorldSet; it is null until WorldSet has run.
	/// </summary>
	public Vector3 UpperRes {
		get {
			return upres.transform.position;
		}
	}
	/// <summary>
	/// Status -1 also lets a later TurnOnChest show the chest again.
	/// </summary>
	void TurnOffChest(){
		chestshadow.enabled=false;
		chestbody.enabled=false;
		chestwarning.enabled=false;
		cheststatus=-1;
	}
	/// <summary>
	/// Ignored during an open (status 1) so ChestOpen keeps control of the sprite and warning.
	/// </summary>
	public void TurnOnChest(){
		if(cheststatus==1){
			return;
		}
		chestbody.sprite=chestspr[0];
		chestshadow.enabled=true;
		chestbody.enabled=true;
		chestwarning.enabled=true;
		cheststatus=0;
	}
	/// <summary>
	/// Restarts the gold icon and sets the next reaper cooldown. It starts at 20*60 = 1200 and is
	/// scaled by (1 - bonus) for each earned reaper-type entry, then by (1 -
	/// heromult("mareem")/100). E.g. one 0.1 bonus and heromult 10 give 1200×0.9×0.9 = 972. The
	/// cast truncates any fraction.
	/// </summary>
	void AddGold(){
		goldscoopup=true;
		goldscoophp=15;
		goldic.StopAllCoroutines();
		goldic.TurnOff();
		goldic.TurnOn();
		double cd=20*60;
		for(int i=0;i<S.aceared.Count;i++){
			if(allac[S.aceared[i]].Type==actype.reaper){
				cd*=1-allac[S.aceared[i]].bonus;
			}
		}
		cd*=1-(S.heromult("mareem")/100);
		S.goldrcd=(int)cd;
	}
	/// <summary>
	/// An even coin flip grants either 60 of double damage or 60 of double experience, never both,
	/// then announces the reaper kill and the prize.
	/// </summary>
	void killgold(){
		S.addgoldkill();
		string won="Double damage for 60 seconds!";
		if(UnityEngine.Random.Range(0,2)==0){
			S.golddouble=60;
		}else{
			S.golddoubleexp=60;
			won="Double experience for 60 seconds!";
		}
		goldscoopup=false;
		popupcon.AddPop("Golden Reaper defeated!", "fonto", Color.yellow, 0, -225, 120, 0.4f, false, false, false);
		popupcon.AddPop(won, "fonto", Color.green, 0, -265, 120, 0.35f, false, false, false);
	}
	/// <summary>
	/// Caches scene marker transforms by their typex tag. If two markers share a tag, the later one
	/// in sort order wins. The ordinal sort fixes the order of hero spots; e.g. "herospot10" sorts
	/// before "herospot2".
	/// </summary>
	void WorldSet(){
		List<holder> marks = new List<holder>(FindObjectsOfType<holder>());
		marks.Sort(delegate(holder a, holder b){ return string.CompareOrdinal(a.typex, b.typex);});
		foreach (holder h in marks) {
			if(h.typex=="mstand") mstandpos=h.transform;
			if(h.typex=="goldstart") goldstart=h.transform;
			if(h.typex=="goldend") goldend=h.transform;
			if(h.typex=="upres") upres=h.transform;
			if(h.typex.StartsWith("herospot")) herostandspot.Add(h.transform);
		}
		alllands.AddRange(FindObjectsOfType<land>());
	}
	/// <summary>
	/// Runs before any Start, so values.mm is set before other components' Start methods can use
	/// it.
	/// </summary>
	void Awake(){
		Application.targetFrameRate = 30;
		values.mm = this;
		LoadSpr ();
	}
	/// <summary>
	/// Rebuilds misccon as the video-bonus prompt with "back" and "watch" buttons. Setting extracon
	/// to "more" stops AddParts from reopening it while shown. The extra hint line appears only
	/// when the prompt was not opened from the button.
	/// </summary>
	void openmorecon(bool frombutton){
		misccon = new FCon (true);
		extracon = "more";
		misccon.AddMove ("white",0,0,"bg0", 0, 1,800f,350f);
		misccon.AddMoveC (Color.white);
		misccon.AddMove ("white",0,0,"bg0", 0, 1,780f,330f);
		misccon.AddMoveC (Color.black);
		misccon.AddMove ("Bonus", "fonto", orange, 0, 130, "title", 0.65f, FLabelAlignment.Center);
		misccon.AddMove ("You can increase your DPS, experience, and", "font", Color.white, 0,55, "line1", 0.35f, FLabelAlignment.Center);
		misccon.AddMove ("gemstones found by 50% for 3 hours by", "font", Color.white, 0, 15, "line2", 0.35f, FLabelAlignment.Center);
		misccon.AddMove ("watching an advertisement video.", "font", Color.white, 0, -25, "line3", 0.35f, FLabelAlignment.Center);
		if (!frombutton) {
			misccon.AddMove ("You can also click the Bonus button on the left.", "font", Color.cyan, 0, -70, "line4", 0.3f, FLabelAlignment.Center);
		}
		misccon.AddBut ("iconx", "iconx", -180,-120, -1, "back", true, 0.5f);
		misccon.AddButText (true, "Don't Watch", "font", Color.yellow, FLabelAlignment.Center, 0, 0);
		misccon.AddBut ("iconx", "iconx", 180,-120, -1, "watch", true, 0.5f);
		misccon.AddButText (true, "Watch", "font", Color.yellow, FLabelAlignment.Center, 0, 0);
		misccon.ShowAll ();
	}
	/// <summary>
	/// Shows the default ad placement. Only a fully finished view sets the bonus timer to 3*60*60 =
	/// 10800 and hides the "more" button; skipped or failed views change nothing.
	/// </summary>
	public void WatchVideo(){
		Advertisement.Show(null, new ShowOptions{ resultCallback = result => {
			if(result==ShowResult.Finished){
				S.secondtimer=3*60*60;
				discon.HideB("more");
			}
		}});
	}
	/// <summary>
	/// Android only: every 750 s while gamegoing, reopens the bonus prompt if the timer has run out
	/// and the prompt is not already up. misccon is cleared first, and topcon and skillbar are
	/// reshown, because the prompt replaces any open menu.
	/// </summary>
	IEnumerator AddParts(){
			if(Application.platform!=RuntimePlatform.Android){
					yield break;
			}
			while (gamegoing) {
					yield return new WaitForSeconds(750);
					if (S.secondtimer <= 0 && extracon!="more") {
							extracon = "";
							misccon.ClearAll();
							misccon.HideAll ();
							topcon.ShowAll ();
							skillbar.ShowAll ();
							openmorecon (false);
					}
			}
	}
	/// <summary>
	/// Order matters: the save must exist before WorldSet and UI setup read it. Futile must be
	/// initialized before any FCon is created. The markers from WorldSet are needed before heroes
	/// and enemies are placed.
	/// </summary>
	void Start () {
		S = new save();
		S.heroreroll(false);
		savefield.enabled=false;
		WorldSet ();
		FutileParams fparams = new FutileParams(true,true,false,false);
		fparams.shouldLerpToNearestResolutionLevel = false;
		fparams.AddResolutionLevel(480.0f, 1.0f, 1.0f, "");
		fparams.origin = new Vector2(0.5f,0.5f);

		Futile.instance.Init(fparams);
		// Futile's camera renders only layer 13 and clears depth only, drawing the UI over the
		// scene camera's image.
		Futile.instance.camera.cullingMask = (1<<13);
		Futile.instance.camera.clearFlags =CameraClearFlags.Depth;
		Futile.stage.layer=13;
		Futile.atlasManager.LoadAtlas("char/sheet/ui");
		Futile.atlasManager.LoadFont("font", "font", "char/sheet/font", 0,0);
		Futile.atlasManager.LoadFont("fonto", "fonto", "char/sheet/font", 0,0);
		touchhandle = new FTouchManager();
		popupcon = new FCon(true);
		popupcon2 = new FCon(true);
		HpCon = new FCon(true);
		discon = new FCon(true);
		discon.AddBut("blank", "blank", 350,0, -1, "m", true, 1f,400,325);
		discon.AddBut("blank", "blank", 0,125, -1, "c", true, 1f,225,250);
		discon.AddMove("white", 0, -440, "bg0", 1, 1, 1300f,291f);
		discon.AddMoveC(Color.white);
		discon.AddMove("white", 0, -440, "bg0", 1, 1, 1300f,280f);
		discon.AddMoveC(Color.black);
		discon.AddMove("Nexus Level 1","fonto",Color.yellow,635,-350,"level",0.4f,FLabelAlignment.Right);
		discon.AddMove("0 DPS","fonto",Color.green,-190,-350,"dps",0.5f,FLabelAlignment.Left);
		discon.AddMove("0","fonto",Color.white,-635,-325,"r0",0.35f,FLabelAlignment.Left);
		discon.AddMove("$0","fonto",Color.white,-635,-368,"r1",0.35f,FLabelAlignment.Left);

		discon.AddBut("iconmore", "iconmore", -580, -225,-1,"more", true, 0.275f);
		discon.HideB ("more");
		// The "more" bonus button is shown only on Android, matching the platform check in
		// AddParts.
		if (Application.platform == RuntimePlatform.Android) {
				discon.ShowB ("more");
		}
		// Most top-bar buttons start hidden, and "disperse" is also turned off; only "crystal" and
		// "system" are visible at first.
		topcon = new FCon(true);
		topcon.AddBut("iconcrystal", "iconcrystal", -540, 335, -1, "crystal", true, 0.28f);
		topcon.AddButText (false, "Nexus Upgrades", "fonto", Color.yellow,FLabelAlignment.Center,0,-65,0.25f);
		topcon.AddBut("icondisperse", "icondisperse", -310, 335, -1, "disperse", true, 0.28f);
		topcon.AddButText (false, "Dispersion", "fonto", Color.yellow,FLabelAlignment.Center,0,-65,0.28f);
		topcon.TurnOffB ("disperse");
		topcon.HideB ("disperse");
		topcon.AddBut("iconhero", "iconhero", -120, 335, -1, "hero", true, 0.28f);
		topcon.AddButText (false, "Heroes", "fonto", Color.yellow,FLabelAlignment.Center,0,-65,0.28f);
		topcon.HideB ("hero");
		topcon.AddBut("iconheroupgrade", "iconheroupgrade", 60, 335, -1, "heroup", true, 0.28f);
		topcon.AddButText (false, "Hero Upgrades", "fonto", Color.yellow,FLabelAlignment.Center,0,-65,0.28f);
		topcon.HideB ("heroup");
		topcon.AddBut("iconparty", "iconparty", 240, 335, -1, "party", true, 0.28f);
		topcon.AddButText (false, "Party", "fonto", Color.yellow,FLabelAlignment.Center,0,-65,0.28f);
		topcon.HideB ("party");
		topcon.AddBut("iconcheev", "iconcheev", 440, 335, -1, "reward", true, 0.28f);
		topcon.AddButText (false, "Rewards", "fonto", Color.yellow,FLabelAlignment.Center,0,-65,0.28f);
		topcon.HideB ("reward");
		topcon.AddBut("iconsystem", "iconsystem", 580, 335, -1, "system", true, 0.28f);
		topcon.AddButText (false, "System", "fonto", Color.yellow,FLabelAlignment.Center,0,-65,0.28f);
		
		HpCon = new FCon(true);
		HpCon.AddMove("Nexus Status: Active", "fonto",Color.white, playerhpx, -170, "ptitle", 0.3f, FLabelAlignment.Center);
		HpCon.AddMove("hpback", playerhpx, -220, "b0", 1, 1, 0f, 0f);
		HpCon.AddMove("hpfront", playerhpx, -220, "hp0", 1, 1, 0f, 0f);
		HpCon.AddMove("hpupper", playerhpx, -220, "hp0", 1, 1, 0f, 0f);
		HpCon.AddMove("Monster", "fonto",Color.white, 325, -170, "mtitle", 0.3f, FLabelAlignment.Center);
		HpCon.AddMove("hpback", 325, -220, "b0", 1, 1, 0f, 0f);
		HpCon.AddMove("hpfront", 325, -220, "hp1", 1, 1, 0f, 0f);
		HpCon.AddMove("hpupper", 325, -220, "hpx", 1, 1, 0f, 0f);
		
		misccon = new FCon (true);
		misccon.HideAll ();
		misccon2 = new FCon (true);
		wptrialcon = new FCon (true);
		wptrialcon.HideAll ();
		helpcon = new FCon (true);
		diecon = new FCon (true);
		helpcon.HideAll ();
		topcon.mycon.MoveToFront ();
		// abmocon exists only on non-mobile platforms; code using it must make the same platform
		// check or it will be null.
		if (!Application.isMobilePlatform) {
			abmocon = new FCon (true);
			abmocon.AddMove("ability text", "fonto",orange, -635, -265, "text", 0.3f, FLabelAlignment.Left);
			abmocon.HideAll ();
		}

		popupbackercon = new FCon(true);
		popupbackercon.AddMove("white", 0, -200, "bg1", 1, 1, 2000f,95f);
		popupbackercon.AddMoveC(Color.white);
		popupbackercon.AddMove("white", 0, -200, "bg0", 1, 1, 2000f,80f);
		popupbackercon.AddMoveC(Color.black);
		if(!Application.isMobilePlatform){
			popupbackercon.AddMove("clickwarning", 0,-255,"label",0.5f,1f);
		}else{
			popupbackercon.AddMove("tapwarning", 0,-255,"label",0.5f,1f);
		}
		popupbackercon.HideAll();

		skillbar = new FCon (true);
		int rowy = 130;
		skillbar.AddMove("Abilities", "fonto",Color.yellow, -625, rowy+60, "title", 0.35f, FLabelAlignment.Left);
		// Four ability rows spaced 80 apart from y 130: 130, 50, -30, -110, with ids ab0–ab3 and
		// cd0–cd3.
		for(int x=0; x<4; x++){
			skillbar.AddBut("iconellen", "iconellen", -590, rowy, -1, "ab"+x, true, 0.2f);
			skillbar.AddButText(false, "Title", "fonto",Color.green,FLabelAlignment.Left,40,20,0.3f);
			skillbar.AddMove("white", "fonto", Color.red, -555, rowy-15,"cd"+x,0.3f,FLabelAlignment.Left);
			rowy-=80;
		}
		FutileAspect.SetDefaults ();

		foreach (igchar2 x in shownchars) {
						x.transform.parent.gameObject.SetActive (false);
				}
			
		foreach (land x in alllands) {
			x.gameObject.SetActive(false);
		}
		// Exactly one randomly chosen land is left active.
		alllands [UnityEngine.Random.Range (0, alllands.Count)].gameObject.SetActive (true);
		
		UpdateDisplay();
		verybeginning();
		SetActiveHeroes();
		TurnOffChest();
		// The first reaper cooldown is 120–179, since the integer range excludes 180.
		S.goldrcd=UnityEngine.Random.Range(120,180);
		AddEnemy(true);
		
		// Coroutines are started by name, so each method name must match these strings exactly.
		StartCoroutine("TickE");
		StartCoroutine("DPSTick");
		StartCoroutine("SaveTick");
		StartCoroutine("AddParts");
		popupcon2.ToFront();
		popupcon.ToFront();
		// Outside the editor, a stored save longer than 10 characters is loaded. A shorter or
		// missing one opens the help screen and starts the music. In the editor no save is ever
		// loaded.
		if (!Application.isEditor) {
				string saved = PlayerPrefs.GetString ("save");
				if (saved.Length > 10) {
						LoadFromString (saved, false);
				} else {
						popupcon.ClearPopUp();
						openhelp(0);
						mainsound.Play();
				}
		} else {
				mainsound.Play();
		}
		// Selects quality index 6 and applies expensive changes immediately.
		QualitySettings.SetQualityLevel(6, true);


	}
}
