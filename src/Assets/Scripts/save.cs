/*
 * Holds the mutable state of one game session and the formulas that turn it into combat numbers:
 * upgrade levels, resources, heroes, held items, the current monster and the Nexus. Each kill runs
 * through AddMKill. It computes the kill's resource reward, grows the spree bonuses and adds
 * experience through getexp and addexp, which can call StoneLevelUp. It then rolls drops in
 * DropItem, which appends them to the wtodrop queue. NewMonsterHp sets the next monster's health,
 * damage and mspecialtype, which GoldResMult, GoldExpMult and DropItem later read. Hero bonuses
 * are looked up by internalname through heromult and findhero, and many formulas also read skill
 * and spree state and the aceared entries on values.mm.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq.Expressions;

public class save {
	public List<ichar> gamechars=new List<ichar>();
	public List<int> activechars=new List<int>();
	/// <summary>
	/// Each drop already made this round stretches the next drop countdown by this factor: after 3
	/// drops, a rolled timer of 12 becomes 12*1.05^3, about 13.9.
	/// </summary>
	public const float wdropdecay = 1.05f;
	public List<int> gameflags = new List<int>();
	public List<int> aceared = new List<int>();
	/// <summary>
	/// The fixed seed 7 makes the golden roll in NewMonsterHp repeatable when simmode is on; r,
	/// used for click crits, is seeded in the constructor instead.
	/// </summary>
	public System.Random rseed = new System.Random(7);
	private System.Random r;
	/// <summary>
	/// Queue of pending drop ids; DropItem and StoneLevelUp append to it and call
	/// values.mm.TurnOnChest after each append.
	/// </summary>
	public List<int> wtodrop=new List<int>();
	/// <summary>
	/// Counts down by one per qualifying kill in DropItem; at zero or below a drop is made and the
	/// timer is rerolled. StoneLevelUp also shrinks it on levels at or above tounlockdp.
	/// </summary>
	public float wdroptimer=10;
	/// <summary>
	/// Feeds the wdropdecay exponent; it is raised only by timer-driven drops, not by drops from
	/// type 2 monsters.
	/// </summary>
	public int wdroppedthisround=0;
	public int wdroppedforever=0;
	
	public double resource0=0;
	public double chargestone=0;


	public List<int> nexushelditems=new List<int>();
	public List<int> deepbonus=new List<int>();

	public int stoneclicklevel=0;
	public double stoneclickmulti=1;
	public int stoneautolevel=0;
	public double stoneautomulti=1;
	/// <summary>
	/// ClickDmg resets this to 0 on every read and sets it to 1 when the roll crits.
	/// </summary>
	public int lasthitstats=0;//0 normal,1 crit
	/// <summary>
	/// From this level StoneLevelUp shows the disperse button and shortens wdroptimer, and DropItem
	/// may start timer drops.
	/// </summary>
	public int tounlockdp=5;

	/// <summary>
	/// Multiplies click damage and AllDps; while the kilroy skill is active it grows by .002 per
	/// kill and is capped at 5, so starting from 1 it reaches the cap after 2000 such kills.
	/// </summary>
	public double kilroyspree=1;
	public List<int> herotobuy=new List<int>();
	public double lastexpgained=0;

	public int curlevel=1;
	public double nexushp=values.nexusbasehp;
	public double nexusmaxhp=values.nexusbasehp;
	public bool nexusalive=true;
	public double MDps=10;
	public double stonecurexp=0;
	public double stonemaxexp=10;

	public int maplevel=0;
	public double MHp=0;
	public double MHpmax=0;
	public int mspecialtype=0;

	public int rrsspent=0;
	public int voidtokens=0;
	public int golddoubleexp=0;
	public int golddouble=0;

	public int mkilledforever=0;
	public int maxlevelever=0;
	public double clickedforever=0;
	public double r0earnedall=0;
	public double r1earnedall=0;
	public int dpforever=0;

	public int goldkill=0;

	public int voidcharid=-1;
	public int goldrcd=20*60;

	public int veryrarefound = 0;

	public List<int> cardsfound =new List<int>();
	/// <summary>
	/// While above zero, AllDps, the kill resource reward and experience are each multiplied by
	/// 1.5.
	/// </summary>
	public int secondtimer=0;
	public string lastsavedate=string.Empty;
	public string startdate=string.Empty;

	public bool musicon=true;
	public bool soundon=true;
	/// <summary>
	/// Switches the golden roll in NewMonsterHp to rseed and suppresses the level-up popups.
	/// </summary>
	public bool simmode = false;

	/// <summary>
	/// Starts a fresh save: a random reroll counter that also seeds the crit generator, the
	/// starting experience cap, a start timestamp and the fixed hero roster.
	/// </summary>
	public save(){
		// Unity's integer Random.Range excludes the upper bound, so the counter starts between 0
		// and 19999.
		rrsspent=Random.Range(0,20000);
		r=new System.Random(rrsspent);
		stonemaxexp=values.stonebaseexp;
		startdate=System.DateTime.UtcNow.ToString();
		// Spaces become underscores and colons become asterisks, so the stored date contains
		// neither character.
		startdate=startdate.Replace(" ","_");
		startdate=startdate.Replace(":","*");

		// The order of the Add calls fixes each hero's index, which activechars, herotobuy and
		// BuyHero use. heromult and findhero look heroes up by internalname instead.
		ichar hero=new ichar();
		hero.displayname="Ellen";
		hero.internalname="ellen";
		hero.infotext="A grump girl whose escapades across several dimensions have made her very hardy.";
		hero.DamageScale="B";
		hero.EndScale="B";
		hero.LuckScale="B";
		hero.activename="Repel";
		hero.activetext="Repels monster damage back at the source for %v seconds.";
		hero.activecdmax=720;
		hero.activedur=15;
		hero.passivetext="Golden enemies appear %v% more often.";
		hero.passiveperlevel=25;
		hero.maxpassivelevel=50;
		hero.passivecostscale=1.02f;
		hero.setpn(1);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Tear";
		hero.internalname="tear";
		hero.infotext="After being alone for most of her life, she now rarely leaves Ellen's side.";
		hero.DamageScale="D";
		hero.EndScale="C";
		hero.LuckScale="A";
		hero.activename="Golden Day";
		hero.activetext="All enemies appear golden for %v seconds.";
		hero.activecdmax=2700;
		hero.activedur=10;
		hero.passivetext="Golden enemies give %v% more gemstones.";
		hero.passiveperlevel=5;
		hero.maxpassivelevel=int.MaxValue;
		hero.setpn(1);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Alice";
		hero.internalname="aliceh";
		hero.infotext="While once very similar to Ellen, the circumstances of her birth led her to become a very different person.";
		hero.DamageScale="S";
		hero.EndScale="E";
		hero.LuckScale="B";
		hero.activename="Mysterious Power";
		hero.activetext="All damage increased by 100% for %v seconds.";
		hero.activecdmax=900;
		hero.activedur=20;
		hero.passivetext="Each Imbue level adds %v% DPS.";
		hero.passiveperlevel=.025;
		hero.maxpassivelevel=int.MaxValue;
		hero.setpn(1);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Cereth";
		hero.internalname="cereth";
		hero.infotext="A vicious youth who doesn't back down under any circumstance.";
		hero.DamageScale="B";
		hero.EndScale="B";
		hero.LuckScale="C";
		hero.activename="Killing Spree";
		hero.activetext="Each monster killed increases DPS by 10% for %v seconds.";
		hero.activecdmax=1200;
		hero.activedur=20;
		hero.passivetext="Each level your Nexus gains increases all DPS by %v%.";
		hero.passiveperlevel=.0001;
		hero.maxpassivelevel=int.MaxValue;
		// heroreroll offers Cereth only once at least 7 heroes are owned; heroes that do not set
		// minheroc keep the ichar default.
		hero.minheroc=7;
		hero.setpn(0);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Sycamore";
		hero.internalname="sycamore";
		hero.infotext="While not the most cunnining or brave hero around, he can be deadly in a pinch.";
		hero.DamageScale="C";
		hero.EndScale="C";
		hero.LuckScale="A";
		hero.activename="Execute";
		hero.activetext="All clicks have a 20% chance to instantly kill an enemy for %v seconds.";
		hero.activecdmax=1800;
		hero.activedur=10;
		hero.passivetext="Enemies under 20% health take %v% more damage.";
		hero.passiveperlevel=5;
		hero.maxpassivelevel=200;
		hero.setpn(0);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="L.L.";
		hero.internalname="ll";
		hero.infotext="A former member of Galvin's Special Forces who now hides her scarred face behind a cowl.";
		hero.DamageScale="A";
		hero.EndScale="B";
		hero.LuckScale="D";
		hero.activename="Treasure Seeker";
		hero.activetext="Blue treasure enemies appear more often for %v seconds.";
		hero.activecdmax=2400;
		hero.activedur=20;
		hero.passivetext="Blue treasure enemies appear %v% more often.";
		hero.passiveperlevel=25;
		hero.maxpassivelevel=50;
		hero.passivecostscale=1.05f;
		hero.setpn(1);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Brendon";
		hero.internalname="brendon";
		hero.infotext="The former leader of Galvin's Special Forces who earned his rank through strength and resourcefulness.";
		hero.DamageScale="A";
		hero.EndScale="A";
		hero.LuckScale="E";
		hero.activename="Harvest";
		hero.activetext="Gemstones gained doubled for %v seconds.";
		hero.activecdmax=1200;
		hero.activedur=30;
		hero.passivetext="All DPS increased by %v%.";
		hero.passiveperlevel=5;
		hero.maxpassivelevel=int.MaxValue;
		hero.setpn(0);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Mareem";
		hero.internalname="mareem";
		hero.infotext="Not much of a fighter, but she knows how to help others enjoy themselves.";
		hero.DamageScale="E";
		hero.EndScale="E";
		hero.LuckScale="S";
		hero.activename="Gold Touch";
		hero.activetext="Summons a Golden Reaper.";
		hero.activecdmax=600;
		hero.activedur=0;
		hero.passivetext="Golden Reapers appear %v% more often.";
		hero.passiveperlevel=1;
		hero.maxpassivelevel=25;
		hero.passivecostscale=1.025f;
		hero.setpn(1);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Amadeo";
		hero.internalname="amadeo";
		hero.infotext="Even after losing his castle when the dimension housing it rotted away, very little hinders his spirit.";
		hero.DamageScale="A";
		hero.EndScale="A";
		hero.LuckScale="D";
		hero.activename="Unhindered";
		hero.activetext="The next ability used lasts twice as long.";
		hero.activecdmax=1800;
		hero.activedur=15;
		hero.passivetext="All abilities last for an extra %v  second(s).";
		hero.passiveperlevel=1;
		hero.maxpassivelevel=15;
		hero.basepassivecost=1;
		hero.passivecostscale=1.2f;
		hero.setpn(0);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Ludendi";
		hero.internalname="ludendi";
		hero.infotext="A feisty former member of the Fortress Brigade who's never afraid to get her knifes dirty.";
		hero.DamageScale="B";
		hero.EndScale="C";
		hero.LuckScale="B";
		hero.activename="Eagerness";
		hero.activetext="Resets all cooldowns.";
		hero.activecdmax=2700;
		hero.activedur=1;
		hero.passivetext="Ability cooldowns reduced by 2 seconds per level (min 5m).";
		hero.passiveperlevel=2;
		hero.maxpassivelevel=300;
		hero.passivecostscale=1.015f;
		hero.setpn(1);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Barry";
		hero.internalname="barry";
		hero.infotext="The sturdiest member of his former Fortress Brigade Team, and also the least confident.";
		hero.DamageScale="B";
		hero.EndScale="A";
		hero.LuckScale="E";
		hero.activename="Guard";
		hero.activetext="Each monster killed for 20 seconds shields your Nexus for %v seconds.";
		hero.activecdmax=900;
		hero.activedur=20;
		hero.passivetext="DPS increased by %v% while your Nexus is active.";
		hero.passiveperlevel=1;
		hero.maxpassivelevel=int.MaxValue;
		hero.setpn(0);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Trevor";
		hero.internalname="trevor";
		hero.infotext="While not the most outspoken, his intiution has helped his former Fortress Brigade team too many times to count.";
		hero.DamageScale="A";
		hero.EndScale="D";
		hero.LuckScale="C";
		hero.activename="Wind Up";
		hero.activetext="Each monster killed for %v seconds increases DPS by 1% for 90 seconds.";
		hero.activecdmax=1200;
		hero.activedur=20;
		hero.passivetext="Nexus upgrades cost %v% less.";
		hero.passiveperlevel=1;
		hero.maxpassivelevel=55;
		hero.passivecostscale=1.125f;
		hero.setpn(0);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Galvin";
		hero.internalname="galvin";
		hero.infotext="The former ruler of the Monad Fortress, he's since taken up simpler hobbies.";
		hero.DamageScale="B";
		hero.EndScale="A";
		hero.LuckScale="D";
		hero.activename="Aged Wisdom";
		hero.activetext="Experience gained doubled for %v seconds.";
		hero.activecdmax=1200;
		hero.activedur=30;
		hero.passivetext="All Gemstones found increased by %v%.";
		hero.passiveperlevel=5;
		hero.maxpassivelevel=int.MaxValue;
		hero.setpn(0);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Ally";
		hero.internalname="ally";
		hero.infotext="Galvin's wife and former second in command, her experience gives her a great deal of leeway with others.";
		hero.DamageScale="D";
		hero.EndScale="B";
		hero.LuckScale="C";
		hero.activename="Bountiful Spree";
		hero.activetext="Each rare monster killed increases DPS by 100% for %v seconds.";
		hero.activecdmax=1800;
		hero.activedur=15;
		hero.passivetext="All experience gained increased by %v%.";
		hero.passiveperlevel=6;
		hero.maxpassivelevel=int.MaxValue;
		hero.setpn(1);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Kilroy";
		hero.internalname="kilroy";
		hero.infotext="After years of leading armies against hordes of monsters, small enemies no longer register as a threat to him.";
		hero.DamageScale="S";
		hero.EndScale="C";
		hero.LuckScale="C";
		hero.activename="Unhindered March";
		hero.activetext="Each enemy killed for %vs increases DPS by .20% until a Dispersion is used.";
		hero.activecdmax=5400;
		hero.activedur=10;
		hero.passivetext="After leveling, %v% experience will rollover to the next level.";
		hero.passiveperlevel=1;
		hero.maxpassivelevel=50;
		hero.basepassivecost=1;
		hero.passivecostscale=1.075f;
		// Kilroy enters the reroll pool only once 8 heroes are owned.
		hero.minheroc=8;
		hero.setpn(0);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Ralph";
		hero.internalname="ralph";
		hero.infotext="Even monsters find his personality abrasive.";
		hero.DamageScale="C";
		hero.EndScale="B";
		hero.LuckScale="B";
		hero.activename="Toxicity";
		hero.activetext="New enemies start at 50% health for %v seconds.";
		hero.activecdmax=1200;
		hero.activedur=20;
		hero.passivetext="All monster's max health reduced by %v%.";
		hero.passiveperlevel=1;
		hero.maxpassivelevel=75;
		hero.basepassivecost=2;
		hero.passivecostscale=1.125f;
		hero.setpn(0);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Aberration";
		hero.internalname="ellenalt";
		hero.infotext="A twisted existence born in a moment of tragedy.";
		hero.DamageScale="B";
		hero.EndScale="S";
		hero.LuckScale="E";
		hero.activename="Pain Shield";
		hero.activetext="Absorbs all damage for your Nexus for %v seconds.";
		hero.activecdmax=720;
		hero.activedur=30;
		hero.passivetext="Dispersions give %v% more Charged Gemstones.";
		hero.passiveperlevel=5;
		hero.maxpassivelevel=int.MaxValue;
		hero.basepassivecost=5;
		hero.setpn(1);
		gamechars.Add(hero);

		hero=new ichar();
		hero.displayname="Sebastion";
		hero.internalname="seb";
		hero.infotext="An esteemed monster hunter who prides himself on killing the biggest, meanest monsters the world can offer.";
		hero.DamageScale="B";
		hero.EndScale="B";
		hero.LuckScale="B";
		hero.activename="Hunter";
		hero.activetext="All monsters have 250% more health, and give 500% exp. for %v seconds.";
		hero.activecdmax=1800;
		hero.activedur=15;
		hero.passivetext="Each Nexus level increases experience gained by %v%";
		hero.passiveperlevel=.00035;
		hero.maxpassivelevel=int.MaxValue;
		// Sebastion also needs 8 owned heroes before heroreroll can offer him.
		hero.minheroc=8;
		hero.setpn(0);
		gamechars.Add(hero);
	}
	public double chargedbonus{
		get{
			// Below one stone there is no bonus. Otherwise the bonus grows linearly: 10 stones
			// with a csbonus of .01 give a multiplier of 1.1.
			if(chargestone<1)
				return 1;
			return 1+(chargestone*values.csbonus);
		}
	}
	public string chargedisplay{
		get{
			// Empty under one stone, so callers append nothing; otherwise it shows the same bonus
			// as a rounded percentage.
			if(chargestone<1)
				return string.Empty;
			return " (+"+values.pn(System.Math.Round(chargestone*values.csbonus*100,0),false)+"% DPS)";
		}
	}
	/// <summary>
	/// Product of the kill-driven spree multipliers that AddMKill grows. Each one counts only while
	/// its skill or timer runs, so with none active the result is 1.
	/// </summary>
	public double spreebonus{
		get{
			double value=1;
			if(values.mm.hasskill("cereth")==true){
				value*=values.mm.cerethspreebonus;
			}
			if(values.mm.hasskill("ally")==true){
				value *= values.mm.allyspreebonus;
			}
			if(values.mm.trevorspreestarted>0){
				value *= values.mm.trevorspree;
			}
			return value;
		}
	}
	/// <summary>
	/// Applies one hit of the current monster's MDps to the Nexus, scaled by each active hero's
	/// EndMult.
	/// </summary>
	public void HitNexus(){
		if(nexusalive==false)
			return;
		double hit=MDps;
		//ellen skill
		if(values.mm.hasskill("ellen")==false && values.mm.barryguardtick==-1 && values.mm.hasskill("ellenalt")==false){
			for(int i=0;i<activechars.Count;i++){
				hit *= gamechars[activechars[i]].EndMult;
			}
		}else{
			//nexus blocked
			return;
		}

		// Past level 500 each hit deals at least a fixed share of max HP. With no id-2 or id-3
		// items that share is 1/1400; each such item enlarges the divisor, and id 3 counts twice.
		if(curlevel>500){
			double mindmg=nexusmaxhp/(1400+(nexushelditems.FindAll(x=>x==2).Count)+((nexushelditems.FindAll(x=>x==3).Count)*2));
			if(hit<mindmg){
				hit=mindmg;
			}
		}
		nexushp-=hit;
		// On death, experience toward the next level is lost and max HP is recomputed. nexushp
		// stays at or below zero until HealNexus restores it.
		if(nexushp<=0){
			nexusalive=false;
			stonecurexp=0;
			values.mm.UpdateDisplay();
			values.mm.openhelp(1);
			GetNexusMaxHp();
		}
	}
	public void HealNexus(){
		// Runs only while the Nexus is down and restores 0.5% of max HP per call. Revival happens
		// only when HP passes the max, so starting from zero it takes roughly 200 calls.
		if(nexusalive==true)
			return;
		nexushp+=nexusmaxhp*.005f;
		if(nexushp>nexusmaxhp){
			nexushp=nexusmaxhp;
			nexusalive=true;
		}
		values.mm.UpdateDisplay();
	}
	/// <summary>
	/// Adds values.deepgembonus once for each deepbonus entry equal to id, halved for id 2. With
	/// two matching entries and a bonus of .5, ids 0 and 1 return 2 while id 2 returns 1.5. An
	/// empty list returns 1.
	/// </summary>
	public double deepdps(int id){
		if(deepbonus.Count==0)
			return 1;
		double a=0;
		for(int i=0;i<deepbonus.Count;i++){
			if(deepbonus[i]==id){
				a+=values.deepgembonus;
			}
		}
		if(id==2)
			a/=2;
		return a+1;
	}
	
	
	
	public void UpgradeCount(){
		// Thresholds use the combined click and auto levels. Each call repeats AddReward for every
		// threshold already passed.
		int upgrades=stoneclicklevel+stoneautolevel;
		if(upgrades>=30)
			values.mm.AddReward(32);
		if(upgrades>=100)
			values.mm.AddReward(33);
		if(upgrades>=250)
			values.mm.AddReward(34);
		if(upgrades>=500)
			values.mm.AddReward(35);
	}
	public string clicklevel{
		get{
			string d=string.Empty;
			if(stoneclicklevel>0){
				d=" Level "+stoneclicklevel.ToString();
			}
			return d;
		}
	}
	/// <summary>
	/// Reading this property has side effects: it resets lasthitstats and draws from r, so two
	/// reads can return different values.
	/// </summary>
	public double ClickDmg{
		get{
			lasthitstats=0;
			double v=ClickBaseDmg;
			double chc=values.baseclickcrit;
			// r.Next(0,100) yields 0 to 99, so baseclickcrit works as a percent chance. A crit
			// doubles damage and sets lasthitstats to 1.
			int rw= r.Next(0,100);
			if(rw<chc){
				v*=2;
				lasthitstats=1;
			}
			v*=deepdps(1);
			v*=1+(heromult("brendon")/100);
			v*=kilroyspree;
			if(golddouble>0)
				v*=2;
			if(values.mm.hasskill("aliceh")==true)
				v*=2;
			// MHpmax starts at 0, so before the first NewMonsterHp mhppercent is NaN. NaN compares
			// false, so the sycamore bonus is skipped then.
			if(mhppercent<.2f){
				v*=1+(heromult("sycamore")/100);
			}
			v*=spreebonus;
			v*=chargedbonus;
			v*=OtherDpsBoost;
			return v;
		}
	}
	public double ClickBaseDmg{
		get{
			// Click-damage entries in aceared add flat damage rather than multiplying it.
			double d=1+(stoneclicklevel*stoneclickmulti);
			if(aceared.Count>0){
				for(int i=0;i<aceared.Count;i++){
					if(values.mm.allac[aceared[i]].Type==actype.clickdmg){
						d+=values.mm.allac[aceared[i]].bonus;
					}
				}
			}
			return d;
		}
	}
	/// <summary>
	/// Price of inc more levels. b grows by clickscale once per level counted from zero, and only
	/// the steps from the current level upward are summed. At level 2 with inc 3 the sum is
	/// clickbasecost*(scale^3+scale^4+scale^5).
	/// </summary>
	public double ClickCost(int inc){
		double b=values.clickbasecost;
		double tot=0;
		for(int i=0;i<stoneclicklevel+inc;i++){
			b*=values.clickscale;
			if(i>=stoneclicklevel)
				tot+=b;
		}
		// Trevor's passive and the nexuscost entries both cut the price. The entries subtract from
		// one shared multiplier, so two .1 entries give .8, not .81.
		tot*=1-(heromult("trevor")/100);
		double mult=1;
		for(int i=0;i<aceared.Count;i++){
			if(values.mm.allac[aceared[i]].Type==actype.nexuscost){
				mult-=values.mm.allac[aceared[i]].bonus;
			}
		}
		tot*=mult;
		return System.Math.Round(tot,0);
	}
	/// <summary>
	/// The price is spent before the level rises, because ClickCost reads stoneclicklevel. The
	/// multiplier is then rebuilt from 1 as 1.05 per full five levels: level 12 gives 1.05^2.
	/// </summary>
	public void UpgradeClick(int levels){
		resource0-=ClickCost(levels);
		stoneclicklevel+=levels;
		stoneclickmulti=1;
		int extra=Mathf.FloorToInt(stoneclicklevel/5);
		for(int i=0;i<extra;i++){
			stoneclickmulti*=1.05f;
		}
		UpgradeCount();
	}
	public void clickrewards(){
		if(clickedforever>=100)
			values.mm.AddReward(50);
		if(clickedforever>=500)
			values.mm.AddReward(51);
		if(clickedforever>=1000)
			values.mm.AddReward(52);
		if(clickedforever>=2500)
			values.mm.AddReward(53);
	}
	public string autolevel{
		get{
			if(stoneautolevel==0)
				return string.Empty;
			return " Level "+stoneautolevel.ToString();
		}
	}
	public double AutoDmg{
		get{
			// Linear in level and scaled by stoneautomulti. Each held item with id 1, 11, 21 or 31
			// compounds in one plus its tier's bonus, so two id-1 items give (1+nexusitemdmg)^2.
			// At auto level zero the result is 0.
			return values.autoperlevel*stoneautolevel*stoneautomulti
				*System.Math.Pow(1+values.nexusitemdmg,nexushelditems.FindAll(x=>x==1).Count)
				*System.Math.Pow(1+values.nexusitemdmgt2,nexushelditems.FindAll(x=>x==11).Count)
					*System.Math.Pow(1+values.nexusitemdmgt3,nexushelditems.FindAll(x=>x==21).Count)
					*System.Math.Pow(1+values.nexusitemdmgt4,nexushelditems.FindAll(x=>x==31).Count)
				;
		}
	}
	/// <summary>
	/// Same pricing scheme as ClickCost, using the auto base cost and scale.
	/// </summary>
	public double AutoCost(int inc){
		double b=values.autobasecost;
		double tot=0;
		for(int i=0;i<stoneautolevel+inc;i++){
			b*=values.autoscale;
			if(i>=stoneautolevel)
				tot+=b;
		}
		tot*=1-(heromult("trevor")/100);
		double mult=1;
		for(int i=0;i<aceared.Count;i++){
			if(values.mm.allac[aceared[i]].Type==actype.nexuscost){
				mult-=values.mm.allac[aceared[i]].bonus;
			}
		}
		tot*=mult;
		return System.Math.Round(tot,0);
	}
	/// <summary>
	/// Same as UpgradeClick, but with 1.17 per five levels and an extra call that passes the new
	/// level to values.mm.mainc.
	/// </summary>
	public void UpgradeAuto(int levels){
		resource0-=AutoCost(levels);
		stoneautolevel+=levels;
		values.mm.mainc.setlevel(stoneautolevel);
		stoneautomulti=1;
		int extra=Mathf.FloorToInt(stoneautolevel/5);
		for(int i=0;i<extra;i++){
			stoneautomulti*=1.17f;
		}
		UpgradeCount();
	}
	/// <summary>
	/// Total DPS: AutoDmg as the base, plus a share from each hero that is both bought and active,
	/// then global multipliers in turn. When average is true, barry's bonus counts even while the
	/// Nexus is down.
	/// </summary>
	public double AllDps(bool average=false){
		double v=0;
		v+=AutoDmg;
		for(int i=0;i<gamechars.Count;i++){
			if(gamechars[i].isbought==true && activechars.Contains(i)==true){
				// A hero's share is AutoDmg*DmgMult*(1+gearlevel/2) plus a flat 5 per passive
				// level; gear level 2 doubles the scaled part.
				v+=(AutoDmg*gamechars[i].DmgMult)*(1+(gamechars[i].gearlevel/2d))+gamechars[i].passivelevel*5;
			}
		}
		// Find must locate aliceh or this line throws. Her passive adds a percent per auto level
		// plus one: passive level 10 gives .25, and at auto level 39 the multiplier is 1+.0025*40
		// = 1.1.
		if(gamechars.Find(x=>x.internalname=="aliceh").isbought==true){
			double mult=1+((heromult("aliceh")/100)*(stoneautolevel+1));
			v=v*mult;
		}
		v*=deepdps(1);
		if(values.mm.hasskill("aliceh")==true)
			v*=2;
		v*=1+(heromult("brendon")/100);
		if(nexushelditems.Contains(1003)==true)
			v*=2;
		if(nexusalive==true || average==true){
			v *= 1+(heromult("barry")/100);
		}
		if(golddouble>0)
			v*=2;
		// Cereth's value is not divided by 100 here. Passive level 100 gives .01, and at curlevel
		// 300 that makes a multiplier of 4.
		if(findhero("cereth")!=null){
			v *= 1 + (heromult("cereth") * curlevel);
		}
		v*=kilroyspree;
		v *=spreebonus;
		v *=chargedbonus;
		v *=OtherDpsBoost ;
		if(secondtimer>0)
			v*=1.5f;
		// Reward 65 is requested when the total overflows to infinity.
		if(double.IsInfinity(v))
			values.mm.AddReward(65);
		return v;
	}
	public double OtherDpsBoost{
		get{
			// Each dps-type entry multiplies in, so two .1 entries give 1.21.
			double v=1;
			if(aceared.Count>0){
				for(int i=0;i<aceared.Count;i++){
					if(values.mm.allac[aceared[i]].Type==actype.dps){
						v*=1+values.mm.allac[aceared[i]].bonus;
					}
				}
			}
			return v;
		}
	}
	/// <summary>
	/// Handles one monster kill and returns its resource reward. With istest true it returns early,
	/// skipping the spree, experience, earnings and drop updates; the kill counter and its rewards
	/// are still updated first.
	/// </summary>
	public double AddMKill(bool istest){
		mkilledforever++;
		if(mkilledforever>=25)
			values.mm.AddReward(13);
		if(mkilledforever>=100)
			values.mm.AddReward(14);
		if(mkilledforever>=250)
			values.mm.AddReward(15);
		if(mkilledforever>=1000)
			values.mm.AddReward(16);
		if(mkilledforever>=5000)
			values.mm.AddReward(17);
		if(mkilledforever>=25000)
			values.mm.AddReward(18);
		if(mkilledforever>=50000)
			values.mm.AddReward(19);
		if(mkilledforever>=100000)
			values.mm.AddReward(20);
		
		// The base reward is curlevel squared times moneyscale to the power curlevel, so level 3
		// gives 9*moneyscale^3 before bonuses.
		double moneyminmult=curlevel*curlevel;
		for(int i=0;i<curlevel;i++){
			moneyminmult*=values.moneyscale;
		}
		moneyminmult*=deepdps(0);
		moneyminmult*=GoldResMult(istest);
		moneyminmult*=1+(heromult("galvin")/100);
		if(values.mm.hasskill("brendon")==true)
			moneyminmult*=2;
		if(nexushelditems.Contains(1002)==true)
			moneyminmult*=2;
		if(secondtimer>0)
			moneyminmult*=1.5f;
		if(istest==true){
			return moneyminmult;
		}
		if(values.mm.hasskill("barry")==true){
			// Each kill during barry's skill adds 5 to barryguardtick, and HitNexus is blocked
			// while that value is not -1.
			values.mm.barryguardtick+=5;
		}
		// The cereth and ally counters grow only while their skills run and reset to 1 on the
		// first kill after the skill ends. Ally counts only special types 1 and 2.
		if(values.mm.hasskill("cereth")==true){
			values.mm.cerethspreebonus+=.1;
		}else{
			values.mm.cerethspreebonus=1;
		}
		if(values.mm.hasskill("ally")==true){
			if(mspecialtype==1 || mspecialtype==2){
				values.mm.allyspreebonus+=1;
			}
		}else{
			values.mm.allyspreebonus=1;
		}
		if(values.mm.hasskill("trevor")==true){
			values.mm.trevorspree+=.01;
		}
		// trevorspree resets to 1 on any kill once trevorspreestarted is no longer positive.
		if(values.mm.trevorspreestarted<=0){
			values.mm.trevorspree=1;
		}
		if(values.mm.hasskill("kilroy")){
			kilroyspree+=.002;
			if(kilroyspree>5)
				kilroyspree=5;
		}
		// No experience is gained while the Nexus is down, and lastexpgained records 0 then.
		if(nexusalive==true){
			lastexpgained=getexp(curlevel,false);
			addexp(lastexpgained);
		}else{
			lastexpgained=0;
		}

		r0earnedall+=moneyminmult;
		if(r0earnedall>500)
			values.mm.AddReward(37);
		if(r0earnedall>5000)
			values.mm.AddReward(38);
		if(r0earnedall>50000)
			values.mm.AddReward(39);
		if(r0earnedall>500000)
			values.mm.AddReward(40);
		if(r0earnedall>5000000)
			values.mm.AddReward(41);
		if(r0earnedall>50000000)
			values.mm.AddReward(42);
		if(r0earnedall>500000000)
			values.mm.AddReward(43);
		if(r0earnedall>500000000000)
			values.mm.AddReward(44);
		if(r0earnedall>500000000000000)
			values.mm.AddReward(36);
		// Drops are rolled after experience, so a level-up from this kill already affects the drop
		// pool and timer.
		DropItem();
		return moneyminmult;
	}
	/// <summary>
	/// Experience for one kill: expgainedscale^level times the gold, skill, passive and item
	/// multipliers. Seb's passive scales with curlevel, not with the level argument, and his skill
	/// multiplies by 5.
	/// </summary>
	public double getexp(double level,bool istest){

		double expmult=1*System.Math.Pow(values.expgainedscale,level);
		expmult*=GoldExpMult();
		if(values.mm.hasskill("galvin")==true)
			expmult*=2;
		expmult*=1+(heromult("ally")/100);
		if(secondtimer>0)
			expmult*=1.5f;
		
		expmult *= 1 + (heromult("seb") / 100) * curlevel;
		if(values.mm.hasskill("seb"))
			expmult *=5;
		if(golddoubleexp>0)
			expmult*=2;
		// Held id-15 items add nexusitemexp1 each, linearly rather than compounding.
		int nienitems=nexushelditems.FindAll(x=>x==15).Count;
		if(nienitems>0){
			expmult*= 1+(nienitems*values.nexusitemexp1);
		}
		if(nexushelditems.Contains(1001)==true)
			expmult*=2;
		return expmult;
	}
	/// <summary>
	/// Adds experience and returns true if at least one level was gained. Leftover experience
	/// carries on only if kilroy is bought, shrunk to his passive percent on each pass. Example: 10
	/// needed, a gain of 50 and a 10% passive leave 40 over, and 4 goes into the new level.
	/// </summary>
	public bool addexp(double value){
		int startlevel=curlevel;
		double valrem=0;
		while(true){
			// valrem must be taken before adding, because StoneLevelUp resets stonecurexp and
			// raises stonemaxexp. Without kilroy the surplus is lost when stonecurexp is zeroed.
			valrem=value-(stonemaxexp-stonecurexp);
			stonecurexp+=value;
			if(stonecurexp>=stonemaxexp){
				StoneLevelUp();
			}
			// A positive remainder means a level-up just happened. If kilroy's passive level is 0,
			// the carried value is 0 and the next pass finds no remainder and stops.
			if(valrem>0 && gamechars.Find(x=>x.internalname=="kilroy").isbought==true){
				valrem *=(heromult("kilroy")/100);
				value=valrem;
				if(nexushelditems.Contains(1004)==true)
					value*=1.1f;
				continue;
			}
			break;
		}
		if(curlevel==startlevel)
			return false;

		return true;
	}
	/// <summary>
	/// Rolls the next monster: health of 10*level*mhpscale^level, then the special type, then
	/// damage. Later steps overwrite earlier ones. Seb's skill resets MHp to the enlarged max,
	/// undoing the early-level 0.8 cut, and ralph's skill then halves it.
	/// </summary>
	public void NewMonsterHp(){
		double d=0;
		d=10*curlevel*System.Math.Pow(values.mhpscale,curlevel);
		if(findhero("ralph")!=null){
			d *=1-(heromult("ralph")/100);
		}
		if(nexushelditems.Contains(1006)==true){
			d*=.9f;
		}
		MHp=d;
		MHpmax=d;
		mspecialtype=0;
		// Golden chance is in thousandths because the roll is 0 to 999, so a d of 20 means 2%.
		// Each active hero multiplies d by 2 minus its LuckMult, so a LuckMult below 1 raises the
		// chance.
		d=values.golddefault;
		for(int i=0;i<activechars.Count;i++){
			d *=2-gamechars[activechars[i]].LuckMult;
		}
		d*=1+(heromult("ellen")/100);
		if(nexushelditems.Contains(1007)==true)
			d*=1.05f;
		int val=Random.Range(0,1000);
		if(simmode==true)
			val=rseed.Next(0,1000);
		if(val<d){
			mspecialtype=1;

		}
		// Tear's skill forces golden regardless of the roll.
		if(values.mm.hasskill("tear")==true)
			mspecialtype=1;
		// Type 2 is tried only when the monster is not golden, curlevel is at least 10, dpforever
		// is above 0 and simmode is off. Its base chance is a fifth of the golden one, and ll's
		// skill multiplies it by 7.5.
		if(mspecialtype==0 && curlevel>=10 && dpforever>0 && simmode==false){
			d=values.golddefault/5;
			for(int i=0;i<activechars.Count;i++){
				d *=2-gamechars[activechars[i]].LuckMult;
			}
			d*=1+((heromult("ll")/100));
			if(nexushelditems.Contains(1007)==true)
				d*=1.05f;
			val=Random.Range(0,1000);
			if(values.mm.hasskill("ll"))
				d*=7.5f;
			if(simmode==true)
				val=rseed.Next(0,1000);
			if(val<d){
				mspecialtype=2;
			}
		}
		d=3*System.Math.Pow(values.mdpsscale,curlevel);
		// Early levels are eased while dpforever is below 2: monster damage drops to 60%, and from
		// level 2 health drops to 80%.
		if(curlevel<5 && dpforever<2){
			d*=.60f;
			if(curlevel>1)
				MHp*=.80f;
		}
		MDps=d;
		if(values.mm.hasskill("seb")){
			MHpmax*=2.5f;
			MHp=MHpmax;
		}
		if(values.mm.hasskill("ralph")==true){
			MHp *=.5f;
		}
		// Reward 65 is also requested when monster health overflows to infinity.
		if(double.IsInfinity(MHp))
			values.mm.AddReward(65);

	}
	/// <summary>
	/// Advances one level and sets the new experience cap to stonebaseexp*stoneexpscale^curlevel.
	/// It also recomputes and refills Nexus HP, then handles popups, drop timer changes,
	/// level-based drops and UI updates.
	/// </summary>
	public void StoneLevelUp(){
		curlevel++;
		stonecurexp=0;
		stonemaxexp=values.stonebaseexp;
		// Called after curlevel++ so the new max HP uses the new level.
		GetNexusMaxHp();
		for(int i=0;i<curlevel;i++){
			stonemaxexp*=values.stoneexpscale;
		}
		nexushp=nexusmaxhp;
		nexusalive=true;
		if(values.mm.extracon=="dp"){
			values.mm.OpenDisperse();
		}
		// A new record level shortens the drop timer to 35%, a repeated level to 75%, both only
		// from tounlockdp on.
		if(curlevel>maxlevelever){
			maxlevelever=curlevel;
			submitscore("maxlevel",maxlevelever);
			if(values.mm.discon.isvisible==true && simmode==false)
				values.mm.popupcon.AddPop("New Max Level!",
				                          "fonto",values.mm.orange,450,-350,80,.45f,true,true,false,1,
				                          FLabelAlignment.Center);
			if(curlevel>= tounlockdp){
				wdroptimer*=.35f;
			}
		}else{
			if(values.mm.discon.isvisible==true && simmode==false)
				values.mm.popupcon.AddPop("Level Up!",
				                          "fonto",values.mm.orange,450,-350,80,.4f,true,true,false,1,
				                          FLabelAlignment.Center);
			if(curlevel>=tounlockdp){
				wdroptimer*=.75f;
			}
		}
		// From level 25, every fifth level queues one entry while deepbonus has fewer than
		// (level/5)-4 items: level 25 allows 1, level 50 allows 6. Multiples of 50 queue -1; other
		// levels queue -2, -3 or -4 with equal odds from Random.Range(0,3).
		if(curlevel%5==0 && curlevel>=25){
			int gembonus=(curlevel/5)-4;
			if(deepbonus.Count<gembonus){
				if(curlevel%50!=0){
					int roll=Random.Range(0,3);
					if(roll==2)
						wtodrop.Add(-4);
					if(roll==0)
						wtodrop.Add(-3);
					if(roll==1)
						wtodrop.Add(-2);
				}else{
					wtodrop.Add(-1);
				}
				values.mm.TurnOnChest();
			}
		}
		values.mm.completelevel();
		if(curlevel>=tounlockdp){
			values.mm.topcon.ShowB("disperse");
			values.mm.topcon.TurnOnB("disperse");
			values.mm.topcon.SetButtonText("disperse","Disperse");
			if(dpforever==0){
				values.mm.openhelp(3);
			}
		}
		values.mm.herupisdirty=true;
	}
	/// <summary>
	/// Max HP compounds per level and per held id-2 and id-3 item, then doubles if id 1000 is held.
	/// Current HP is left unchanged here.
	/// </summary>
	public void GetNexusMaxHp(){
		nexusmaxhp =values.nexusbasehp*System.Math.Pow(values.nexushpscale,curlevel);
		int nhpitems=nexushelditems.FindAll(x=>x==2).Count;
		if(nhpitems>0){
			nexusmaxhp*=System.Math.Pow(1+values.nexusitemhp,nhpitems);
		}
		nhpitems=nexushelditems.FindAll(x=>x==3).Count;
		if(nhpitems>0){
			nexusmaxhp*=System.Math.Pow(1+values.nexusitemhp2,nhpitems);
		}
		if(nexushelditems.Contains(1000)==true)
			nexusmaxhp*=2;
	}
	public double GoldResMult(bool istest){
		// Outside tests only golden monsters (type 1) pay extra. Test mode always applies the
		// golden multiplier, with tear's passive at a tenth of its strength: passive 50 gives 1.05
		// instead of 1.5.
		if(istest==false && mspecialtype != 1)
		   return 1;
		double moneygoldmult=values.goldmoneydefault;
		if(istest==false)
			moneygoldmult*=1+((heromult("tear")/100));
		else{
			double tearbonus=(heromult("tear")/100)/10;
			moneygoldmult*=1+tearbonus;
		}
		return moneygoldmult;
	}
	public double GoldExpMult(){
		// Golden monsters multiply experience by goldexpdefault; all others by 1.
		if(mspecialtype != 1)
			return 1;
		return values.goldexpdefault;
	}
	public void DropItem(){
		// && binds tighter than ||, so a type 2 monster always drops. Other kills count down
		// wdroptimer only when curlevel is above 10 and at least tounlockdp, and dpforever is
		// above 0.
		if(curlevel>=tounlockdp && curlevel>10 && dpforever>0 || mspecialtype==2){
			wdroptimer--;
			if(wdroptimer<=0 || mspecialtype==2){
				values.mm.openhelp(15);
				if(mspecialtype != 2){
					// Only timer-driven drops reroll the timer: 10 to 19 kills, stretched by
					// wdropdecay per drop this round, cut by itemfind entries and by id 1005, and
					// floored at 5.
					wdroptimer=Random.Range(10,20);
					wdroptimer*=(float)System.Math.Pow(wdropdecay,wdroppedthisround);
					for(int i=0;i<aceared.Count;i++){
						if(values.mm.allac[aceared[i]].Type==actype.itemfind){
							wdroptimer*=1-values.mm.allac[aceared[i]].bonus;
						}
					}
					if(nexushelditems.Contains(1005)==true)
						wdroptimer *=.9f;
					if(wdroptimer<5)
						wdroptimer=5;
					wdroppedthisround++;
				}
				// The pool is a weighted list, so repeated ids are more likely. At level 100 with
				// no heroes it holds three 11s, one 12 and one 15, giving 11 a 3/5 chance.
				List<int> possiblevals=new List<int>();
				possiblevals.Add(11);
				possiblevals.Add(11);
				possiblevals.Add(11);
				possiblevals.Add(12);
				possiblevals.Add(15);
				if(curlevel>=200){
					possiblevals.Add(21);
					possiblevals.Add(21);
					possiblevals.Add(12);
					possiblevals.Add(15);
				}
				if(curlevel>=400){
					possiblevals.Add(21);
					possiblevals.Add(31);
					possiblevals.Add(15);
				}
				if(curlevel>=600){
					possiblevals.Add(31);
					possiblevals.Add(41);
					possiblevals.Add(31);
					possiblevals.Add(41);
					possiblevals.Add(13);
					possiblevals.Add(15);
				}
				// Ids 0 to 10 and those from 600 up enter only once a hero is owned, in
				// overlapping level bands that phase out lower ids. Id 500 needs five heroes and
				// gains a second copy from level 1500.
				if(heroesowned>0){
					if(curlevel<=175){
						possiblevals.Add(0);
						possiblevals.Add(0);
						possiblevals.Add(0);
						possiblevals.Add(0);
						possiblevals.Add(0);
						possiblevals.Add(1);
						possiblevals.Add(1);
					}
					if(curlevel>=75 && curlevel<250){
						possiblevals.Add(1);
						possiblevals.Add(1);
						possiblevals.Add(1);
						possiblevals.Add(1);
						possiblevals.Add(0);
					}
					if(curlevel>=150 && curlevel<400){
						possiblevals.Add(2);
						possiblevals.Add(2);
						possiblevals.Add(2);
						possiblevals.Add(2);
						possiblevals.Add(2);
					}
					if(curlevel>=225 && curlevel<800){
						possiblevals.Add(3);
						possiblevals.Add(3);
						possiblevals.Add(3);
						possiblevals.Add(3);
					}
					if(curlevel>=300 && curlevel<1000){
						possiblevals.Add(4);
						possiblevals.Add(4);
						possiblevals.Add(4);
					}
					if(heroesowned>=5){
						possiblevals.Add(500);
					}
					if(curlevel>=375 && curlevel<1100){
						possiblevals.Add(4);
						possiblevals.Add(5);
						possiblevals.Add(5);
						possiblevals.Add(5);
					}
					if(curlevel>=450 && curlevel<1300){
						possiblevals.Add(5);
						possiblevals.Add(6);
						possiblevals.Add(6);
					}
					if(curlevel>=525){
						possiblevals.Add(6);
						possiblevals.Add(7);
					}
					if(curlevel>=600){
						possiblevals.Add(6);
						possiblevals.Add(7);
						possiblevals.Add(8);
					}
					if(curlevel>=675){
						possiblevals.Add(7);
						possiblevals.Add(8);
						possiblevals.Add(9);
					}
					if(curlevel>=750){
						possiblevals.Add(8);
						possiblevals.Add(9);
						possiblevals.Add(10);
					}
					if(curlevel>=1100){
						possiblevals.Add(600);
						possiblevals.Add(600);
						possiblevals.Add(600);
						possiblevals.Add(10);
					}
					if(curlevel>=1350){
						possiblevals.Add(601);
						possiblevals.Add(601);
					}
					if(curlevel>=1700){
						possiblevals.Add(602);
					}
					if(curlevel>=1500 && heroesowned>=5){
						possiblevals.Add(500);
					}
					if(curlevel>=2100){
						possiblevals.Add(603);
						possiblevals.Add(603);
						possiblevals.Add(603);
						possiblevals.Add(602);
					}
					if(curlevel>=2400){
						possiblevals.Add(603);
						possiblevals.Add(604);
						possiblevals.Add(604);
					}
					if(curlevel>=2800){
						possiblevals.Add(605);
					}
				}
				int drop=possiblevals[Random.Range(0,possiblevals.Count)];
				wtodrop.Add(drop);
				values.mm.TurnOnChest();
			}
		}
		// From level 1000, each call has a 1 in 2000 chance to queue the id for the current
		// maplevel, which is 1000 plus maplevel for maplevel 0 to 8. Nothing is queued if that id
		// is already queued or held.
		if(curlevel>=1000){
			int mapchance=UnityEngine.Random.Range(0,2000);
			if(mapchance==0){
				int mapnum=-1;
				if(maplevel==0)
					mapnum=1000;
				if(maplevel==1)
					mapnum=1001;
				if(maplevel==2)
					mapnum=1002;
				if(maplevel==3)
					mapnum=1003;
				if(maplevel==4)
					mapnum=1004;
				if(maplevel==5)
					mapnum=1005;
				if(maplevel==6)
					mapnum=1006;
				if(maplevel==7)
					mapnum=1007;
				if(maplevel==8)
					mapnum=1008;
				if(mapnum==-1 || wtodrop.Contains(mapnum) || nexushelditems.Contains(mapnum))
					return;
				wtodrop.Add(mapnum);
				values.mm.TurnOnChest();
			}
		}
	}

	/// <summary>
	/// internalname must match a roster entry, or Find's null result throws on the next line.
	/// Returns null for heroes that are not bought or have passive level 0, and callers use that as
	/// an is-active test.
	/// </summary>
	public ichar findhero(string internalname){
		ichar hero=gamechars.Find(y=>y.internalname==internalname);
		if(hero.passivelevel==0 || hero.isbought==false)
			return null;
		return hero;
	}
	/// <summary>
	/// Passive strength is passiveperlevel*passivelevel, or 0 when the hero is not bought or not
	/// levelled. Most callers divide by 100 for a fraction: brendon at level 4 gives 20, a factor
	/// of 1.2.
	/// </summary>
	public double heromult(string internalname){
		ichar hero=gamechars.Find(y=>y.internalname==internalname);
		if(hero.passivelevel==0 || hero.isbought==false)
			return 0;
		return hero.passiveperlevel*hero.passivelevel;
	}
	public double mhppercent{
		get{
			return MHp/MHpmax;
		}
	}

	public double dpcalc{
		get{
			// curlevel*curlevel/10 plus one per five combined upgrade levels, at least 5, then
			// bonuses and rounding. At level 30 with 40 upgrades that is 90+8 = 98.
			double dp=curlevel*(curlevel/10d);
			int totclicks=stoneautolevel+stoneclicklevel;
			dp+=totclicks/5d;
			if(dp<5)
				dp=5;
			dp*=deepdps(2);
			dp*=1+(heromult("ellenalt")/100);
			for(int i=0;i<aceared.Count;i++){
				if(values.mm.allac[aceared[i]].Type==actype.chargedbonus){
					dp*=1+values.mm.allac[aceared[i]].bonus;
				}
			}
			return System.Math.Round(dp,0);
		}
	}
	/// <summary>
	/// Refills herotobuy with up to four distinct unbought heroes whose minheroc is met. Each call
	/// seeds a new generator from the incremented rrsspent, so the same counter value always
	/// produces the same offer.
	/// </summary>
	public void heroreroll(bool costmoney=true){
		herotobuy.Clear();
		List<int> herototals=new List<int>();
		rrsspent++;
		System.Random b = new System.Random(rrsspent);
		if(rrsspent>20000)
			rrsspent=0;
		int hcount=heroesowned;
		for(int i=0;i<gamechars.Count;i++){
			if(gamechars[i].isbought==false){
				if(hcount>=gamechars[i].minheroc){
					herototals.Add(i);
				}
			}
		}
		int numhero=4;
		if(herototals.Count<4){
			numhero=herototals.Count;
		}
		// Each pick is removed from the candidates, so no hero appears twice; with fewer than four
		// eligible, all of them are offered.
		for(int i=0;i<numhero;i++){
			int rnum=herototals[b.Next(0,herototals.Count)];
			herototals.Remove(rnum);
			herotobuy.Add(rnum);
		}
		if(costmoney==true)
			chargestone-=Rerollcost;
	}
	public double Rerollcost{
		get{
			// Multiplies by rerollcost once per bought hero and rounds, so with no heroes the cost
			// is 1.
			double totalcost=1;
			for(int i=0;i<gamechars.Count;i++){
				if(gamechars[i].isbought==true)
					totalcost*=values.rerollcost;
			}
			return System.Math.Round(totalcost,0);
		}
	}
	public double HeroCost{
		get{
			// herobasecost grows by herocostscale per bought hero, so each purchase raises the
			// next price.
			double totalcost=values.herobasecost;
			for(int i=0;i<gamechars.Count;i++){
				if(gamechars[i].isbought==true)
					totalcost*=values.herocostscale;
			}
			return System.Math.Round(totalcost,0);
		}
	}
	public void BuyHero(int id){
		// HeroCost is read twice before isbought is set, so the stone charge and the
		// spentonpassive record use the same price; setting isbought first would record the next,
		// higher price.
		chargestone-=HeroCost;
		gamechars[id].spentonpassive+=HeroCost;
		gamechars[id].isbought=true;
		// Only the first four heroes bought join activechars automatically.
		if(activechars.Count<4){
			activechars.Add(id);
			values.mm.SetActiveHeroes();
		}
		// Passing false refreshes the offer without charging the reroll price.
		heroreroll(false);
		values.mm.UpdateDisplay();
		values.mm.topcon.ShowB("party");
		values.mm.topcon.ShowB("heroup");
		if(activechars.Count==2){
			values.mm.openhelp(7);
		}
		if(activechars.Count>=4){
			values.mm.openhelp(100);
		}
		int heroob=0;
		for(int i=0;i<gamechars.Count;i++){
			if(gamechars[i].isbought==true){
				heroob++;
			}
		}
		if(heroob>=1)
			values.mm.AddReward(9);
		if(heroob>=5)
			values.mm.AddReward(10);
		if(heroob>=10)
			values.mm.AddReward(11);
		if(heroob>=15)
			values.mm.AddReward(12);
		if(heroob>=gamechars.Count)
			values.mm.AddReward(55);
		submitscore("hero",heroob);
	}
	public double SpentOnheroes{
		get{
			double value=0;
			for(int i=0;i<gamechars.Count;i++){
				value+=gamechars[i].spentonpassive ;
			}
			return System.Math.Round(value,0);
		}
	}
	public void HeroSpentRewards(){
		// Reads SpentOnheroes, which sums spentonpassive over all heroes, including the purchase
		// price BuyHero records.
		double v=SpentOnheroes;
		if(v>=100)
			values.mm.AddReward(45);
		if(v>=1000)
			values.mm.AddReward(46);
		if(v>=10000)
			values.mm.AddReward(47);
		if(v>=100000)
			values.mm.AddReward(48);
		if(v>=500000)
			values.mm.AddReward(49);
		if(v>=5000000)
			values.mm.AddReward(54);
		if(v>=5000000000)
			values.mm.AddReward(64);
	}
	public int heroesowned{
		get{
			return gamechars.FindAll(x=>x.isbought==true).Count;
		}
	}
	public void addgoldkill(){
		goldkill++;
		if(goldkill>=5)
			values.mm.AddReward(21);
		if(goldkill>=15)
			values.mm.AddReward(22);
		if(goldkill>=50)
			values.mm.AddReward(23);
		if(goldkill>=150)
			values.mm.AddReward(24);
		submitscore("goldkill",goldkill);
	}
	/// <summary>
	/// Forwards a named integer statistic to the external SubmitStatistic call; StoneLevelUp,
	/// BuyHero and addgoldkill use it.
	/// </summary>
	public void submitscore(string name,int value){
		Kongregate.SubmitStatistic(name,value);
	}

}
