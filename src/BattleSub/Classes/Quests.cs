/*
 * Runs the game's quest panel, which tracks two things: a numbered primary stage and a randomly
 * chosen secondary quest, both fed by per-type kill counts kept in _MobCount. Callers report
 * events through AddKill, MobCountChange, ResetMob and PickedUp. Update is called once per frame;
 * it checks those counts and the sub's position against the current stage, advances _PrimaryStage,
 * awards score and posts floating text or level messages. It also picks a new secondary quest when
 * the current one completes or is unset. Draw then renders the panel for whichever stage and
 * secondary quest are active. LoadQuests must run before Update or Draw, since every texture and
 * sound is loaded there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorbeRio;
using System;

namespace BattleSub.Classes
{
	internal class Quests
	{
		private Main _RemGame;
		private Random _Rand;
		private Texture2D _QuestPrimary;
		private Texture2D _QuestSecondary;
		private SpriteFont _QuestFont;
		private Texture2D _QuestTimer;
		private Texture2D _Horn;
		private Texture2D _HornIcon;
		private Texture2D _SmallClaw;
		private Texture2D _Claw;
		private Texture2D _SmallPod;
		private Texture2D _SmallArm;
		private Texture2D _SmallDish;
		private PlayMusic _Helicopter;
		/// <summary>
		/// How far the helicopter claw has been lowered during stages 8, 23 and 37. It grows by 1
		/// per Update while the sub shows animation Three, is capped at 225, and shrinks
		/// afterwards; Draw moves the claw down the screen as it grows.
		/// </summary>
		private double _ClawPositionY;
		/// <summary>
		/// Kill counts indexed by mob type, 0 to 39. A type outside that range passed to AddKill,
		/// MobCountChange or ResetMob throws IndexOutOfRangeException.
		/// </summary>
		private int[] _MobCount;
		private bool _IsPrimarySet;
		/// <summary>
		/// Primary quest stage. 0 means not started, and Update and Draw branch on specific values
		/// up to 37.
		/// </summary>
		private int _PrimaryStage;
		/// <summary>
		/// When false, the next Update picks a new random secondary quest.
		/// </summary>
		private bool _IsSecondarySet;
		/// <summary>
		/// This flag and _IsSpecialMob choose the secondary quest kind; at most one is true, and
		/// both are false when UpdateSecondaryQuest gets an unknown type.
		/// </summary>
		private bool _IsKillX;
		/// <summary>
		/// Mob type the secondary quest counts: 1 to 5 for random kill-X quests and 21 to 24 for
		/// random special mobs.
		/// </summary>
		private int _KillType;
		private int _KillNumber;
		private PlayMusic _QuestComplete;
		private bool _IsSpecialMob;
		/// <summary>
		/// Pickups gathered in the current stage 4, 5 or 6; the fifth one advances the stage.
		/// </summary>
		private int numShrapnel;
		/// <summary>
		/// Set once the stage 22 invasion has been spawned, so it is never spawned twice.
		/// </summary>
		private bool _IsInvasion;
		/// <summary>
		/// Each jellyfish message is shown only once, guarded by its own flag.
		/// </summary>
		private bool _IsJellyFishWarning1;
		private bool _IsJellyFishWarning2;
		public Quests(Main G)
		{
			this._RemGame = G;
			// Seeded from the clock's ticks truncated to int, so quest choices differ between
			// runs.
			this._Rand = new Random((int)DateTime.Now.Ticks);
			this._MobCount = new int[40];
			// The stage is still 0 here, so this clears every count except types 25 and 27.
			this.ResetCounting(false);
		}
		/// <summary>
		/// Counts a pickup only when its type matches the stage: type 4 in stage 4, 5 in 5, and 6
		/// in 6. The fifth pickup, when numShrapnel exceeds 4, resets the counter and advances one
		/// stage. A type 4 pickup that moves stage 4 to 5 is not also counted by the type 5 check
		/// below, because the type differs.
		/// </summary>
		public void PickedUp(int PickedUpType)
		{
			if (PickedUpType == 4 && this._PrimaryStage == 4)
			{
				this.numShrapnel++;
				if (this.numShrapnel > 4)
				{
					this.numShrapnel = 0;
					this._PrimaryStage = 5;
					this._QuestComplete.Play();
				}
			}
			if (PickedUpType == 5 && this._PrimaryStage == 5)
			{
				this.numShrapnel++;
				if (this.numShrapnel > 4)
				{
					this.numShrapnel = 0;
					this._PrimaryStage = 6;
					this._QuestComplete.Play();
				}
			}
			if (PickedUpType == 6 && this._PrimaryStage == 6)
			{
				this.numShrapnel++;
				if (this.numShrapnel > 4)
				{
					this.numShrapnel = 0;
					this._PrimaryStage = 7;
					this._QuestComplete.Play();
				}
			}
		}
		/// <summary>
		/// Unclamped, and setting it resets neither the counts, the claw position nor numShrapnel.
		/// </summary>
		public int PrimaryStage
		{
			get
			{
				return this._PrimaryStage;
			}
			set
			{
				this._PrimaryStage = value;
			}
		}
		/// <summary>
		/// The horn textures are loaded only for world 1, and the pod, arm and dish textures only
		/// for worlds 2 and 3. In other worlds those fields are not assigned here, while Draw uses
		/// them for stages 1–2, 11–18 and 28–35.
		/// </summary>
		public void LoadQuests(int WorldNumber)
		{
			this._QuestPrimary = this._RemGame.Content.Load<Texture2D>("StatusBar\\PrimaryQuest");
			this._QuestSecondary = this._RemGame.Content.Load<Texture2D>("StatusBar\\SecondaryQuest");
			this._QuestFont = this._RemGame.Content.Load<SpriteFont>("Normal");
			this._QuestComplete = new PlayMusic(this._RemGame, "Quests\\questcomplete2");
			this._QuestTimer = this._RemGame.Content.Load<Texture2D>("Quests\\clock");
			if (WorldNumber == 1)
			{
				this._Horn = this._RemGame.Content.Load<Texture2D>("Horn\\Horn1");
				this._HornIcon = this._RemGame.Content.Load<Texture2D>("Weapons\\UseHorn");
			}
			this._Claw = this._RemGame.Content.Load<Texture2D>("Helicopter\\HelicopterClaw1");
			this._SmallClaw = this._RemGame.Content.Load<Texture2D>("Helicopter\\SmallClaw2");
			if (WorldNumber == 2 || WorldNumber == 3)
			{
				this._SmallPod = this._RemGame.Content.Load<Texture2D>("World2\\Small_Pod1");
				this._SmallArm = this._RemGame.Content.Load<Texture2D>("World2\\Small_Arm2");
				this._SmallDish = this._RemGame.Content.Load<Texture2D>("World2\\SmallDish");
			}
			this._Helicopter = new PlayMusic(this._RemGame, "Helicopter\\Heli1");
		}
		/// <summary>
		/// Forces fresh quest setup on the next Update and clears counts as far as ResetCounting
		/// allows. _PrimaryStage, the claw position and the invasion and jellyfish flags are kept,
		/// and SetupPrimaryQuest only changes stage 0, so the primary quest resumes where it was.
		/// </summary>
		public void Clear()
		{
			this._IsPrimarySet = false;
			this._IsSecondarySet = false;
			this.ResetCounting(false);
		}
		/// <summary>
		/// The next Update will pick a new random secondary quest, clearing counts as it does.
		/// </summary>
		public void ResetSecondaryQuest()
		{
			this._IsSecondarySet = false;
		}
		/// <summary>
		/// Setup runs first so a secondary quest exists before its counts are tested; then each
		/// stage block tests its own condition. Several blocks can fire in one call, because a
		/// stage advanced by an earlier block is seen by later ones. For example, stage 21 reaching
		/// base becomes 22, and the invasion check then runs in the same call, but it needs 10
		/// kills on a freshly zeroed count, so it does not complete yet.
		/// </summary>
		public void Update(double TimeSinceLastCall, ref FloatingNumbers fl, ref CurrentGameState gs, ref SpriteEntity _Sub, ref SeaEnemies se, Torpedo tor, ref Battleship bs, int Left, int Top, int Width, int Height, ref LevelChange lvl)
		{
			if (!this._IsPrimarySet)
			{
				this.SetupPrimaryQuest();
			}
			if (!this._IsSecondarySet)
			{
				this.SetupSecondaryQuest(ref se, Left, Top, Width, Height, ref gs);
			}
			// Battleship wave defence. Odd waves count kills of type 4 and even waves type 3, each
			// compared with bs.TotalPerWave; every cleared wave zeroes both counts and awards
			// 1000.
			if (this._PrimaryStage == 3 || this._PrimaryStage == 26)
			{
				// Held at zero through these stages because ResetCounting never clears type 27.
				this._MobCount[27] = 0;
				if (bs.BattleshipState == Battleship.ShipState.WaveAttack)
				{
					if (bs.WaveAttack == 1 && this._MobCount[4] >= bs.TotalPerWave)
					{
						fl.Add("Wave " + bs.WaveAttack + " complete!", _Sub.RelativeX + 100, _Sub.RelativeY + 25, 1.0, Color.White);
						gs.AdjustScore(1000);
						this._MobCount[3] = 0;
						this._MobCount[4] = 0;
						this._QuestComplete.Play();
						// Waves 1 and 3 only move to the next wave. That wave's check runs later
						// in this same call, but its counter was just zeroed, so it cannot
						// complete unless TotalPerWave is 0 or less.
						bs.WaveAttack += 1;
					}
					if (bs.WaveAttack == 2 && this._MobCount[3] >= bs.TotalPerWave)
					{
						fl.Add("Wave " + bs.WaveAttack + " complete!", _Sub.RelativeX + 100, _Sub.RelativeY + 25, 1.0, Color.White);
						gs.AdjustScore(1000);
						this._MobCount[3] = 0;
						this._MobCount[4] = 0;
						this._QuestComplete.Play();
						// Waves 2 and 4 end their phase through bs.WaveComplete, passing the wave
						// number, and remove the remaining wave mobs.
						bs.WaveComplete(2, ref lvl);
						se.ClearMobWaveAttack();
					}
					if (bs.WaveAttack == 3 && this._MobCount[4] >= bs.TotalPerWave)
					{
						fl.Add("Wave " + bs.WaveAttack + " complete!", _Sub.RelativeX + 100, _Sub.RelativeY + 25, 1.0, Color.White);
						gs.AdjustScore(1000);
						this._MobCount[3] = 0;
						this._MobCount[4] = 0;
						this._QuestComplete.Play();
						bs.WaveAttack += 1;
					}
					if (bs.WaveAttack == 4 && this._MobCount[3] >= bs.TotalPerWave)
					{
						fl.Add("Wave " + bs.WaveAttack + " complete!", _Sub.RelativeX + 100, _Sub.RelativeY + 25, 1.0, Color.White);
						gs.AdjustScore(1000);
						this._MobCount[3] = 0;
						this._MobCount[4] = 0;
						bs.WaveComplete(4, ref lvl);
						// Wave 4 plays bs.PlayBoatPip instead of the quest-complete sound.
						bs.PlayBoatPip();
						se.ClearMobWaveAttack();
					}
				}
			}
			// Helicopter pickup. In trial mode the stage shows a purchase message and never
			// advances.
			if (this._PrimaryStage == 8 || this._PrimaryStage == 23 || this._PrimaryStage == 37)
			{
				if (this._RemGame.IsCurrentlyTrialMode())
				{
					lvl.Message = "End of trial mode! Press start to buy";
					lvl.MessageLeft = 190;
				}
				else
				{
					// While the sub shows animation Three, the claw lowers one unit per call. The
					// helicopter sound starts on the call that begins at exactly 2.0, which is the
					// third call when lowering from 0. At 225 the claw stops, user control is
					// removed and the animation returns to Normal, which sends later calls into
					// the raising branch.
					if (_Sub.Animation.WhichAnimation == AnimationSequence.WhichAnimationToShow.Three)
					{
						if (this._ClawPositionY == 2.0)
						{
							this._Helicopter.Play();
						}
						this._ClawPositionY += 1.0;
						if (this._ClawPositionY > 225.0)
						{
							this._ClawPositionY = 225.0;
							_Sub.UserControl = false;
							_Sub.Animation.WhichAnimation = AnimationSequence.WhichAnimationToShow.Normal;
						}
					}
					else
					{
						// Without user control, the sub's animation location is lifted along with
						// the claw, one unit per call.
						if (!_Sub.UserControl)
						{
							this._ClawPositionY -= 1.0;
							_Sub.Animation.AnimationLocation = new Vector2(_Sub.Animation.AnimationLocation.X, _Sub.Animation.AnimationLocation.Y - 1f);
						}
						else
						{
							// With user control, the claw only rises to 0 and stays there, so the
							// stage advances only from the lifting branch above.
							this._ClawPositionY -= 1.0;
							if (this._ClawPositionY < 0.0)
							{
								this._ClawPositionY = 0.0;
							}
						}
						// Below -100 the stage advances once, since the next stage value fails
						// this block's test. Starting from 225, that takes 326 lifting calls,
						// ending at -101.
						if (this._ClawPositionY < -100.0)
						{
							this._PrimaryStage++;
						}
					}
				}
			}
			// Return-to-base stages. The sub counts as home when RelativeX is below 300 and
			// RelativeY is at least 2250; each arrival advances exactly one stage and scores 100.
			if (this._PrimaryStage == 12 || this._PrimaryStage == 15 || this._PrimaryStage == 18 || this._PrimaryStage == 21 || this._PrimaryStage == 29 || this._PrimaryStage == 32 || this._PrimaryStage == 35)
			{
				if (_Sub.RelativeX < 300 && _Sub.RelativeY >= 2250)
				{
					this._PrimaryStage++;
					this._QuestComplete.Play();
					fl.Add("Primary complete", _Sub.RelativeX, _Sub.RelativeY, 1.0, Color.White);
					gs.AdjustScore(100);
					// Hides any pod sprite held by se and drops the reference.
					if (se.PodSprite != null)
					{
						se.PodSprite.Animation.IsVisible = false;
						se.PodSprite = null;
					}
					// The stage just reached decides the follow-up: 19 spawns one type 25 mob, and
					// 22 starts the invasion.
					if (this._PrimaryStage == 19)
					{
						se.AddSpecial(25, Left, Top, Width, Height);
					}
					if (this._PrimaryStage == 22 && !this._IsInvasion)
					{
						lvl.Message = "Black box reveals an invasion, stop them!";
						lvl.MessageLeft = 210;
						this._IsInvasion = true;
						// Spawns 16 type 25 mobs (0 to 15 inclusive), while completion below needs
						// 10 kills. The count is zeroed so that earlier type 25 kills, which
						// ResetCounting keeps, are not counted.
						for (int i = 0; i <= 15; i++)
						{
							se.AddSpecial(25, Left, Top, Width, Height);
						}
						this._MobCount[25] = 0;
					}
				}
			}
			if (this._PrimaryStage == 22 && this._IsInvasion && this._MobCount[25] >= 10)
			{
				this._QuestComplete.Play();
				fl.Add("Primary complete", _Sub.RelativeX, _Sub.RelativeY, 1.0, Color.White);
				gs.AdjustScore(100);
				this._PrimaryStage++;
				this._MobCount[25] = 0;
			}
			if (this._PrimaryStage == 25)
			{
				// The warnings test exact counts, so each appears only if Update runs while the
				// count sits at 2 or 10. A jump past that value through MobCountChange skips the
				// message.
				if (this._MobCount[27] == 2 && !this._IsJellyFishWarning1)
				{
					this._IsJellyFishWarning1 = true;
					lvl.Message = "Jelly Fish are killing everything!";
					lvl.MessageLeft = 240;
				}
				if (this._MobCount[27] == 10 && !this._IsJellyFishWarning2)
				{
					this._IsJellyFishWarning2 = true;
					lvl.Message = "Reducing their numbers is bringing back life";
					lvl.MessageLeft = 180;
				}
				// Thirty type 27 kills advance the stage and zero the count.
				if (this._MobCount[27] >= 30)
				{
					this._QuestComplete.Play();
					fl.Add("Primary complete", _Sub.RelativeX, _Sub.RelativeY, 1.0, Color.White);
					gs.AdjustScore(100);
					this._PrimaryStage++;
					this._MobCount[27] = 0;
				}
			}
			// Two type 30 kills move the quest to stage 37, which is a claw pickup stage.
			if (this._PrimaryStage == 36 && this._MobCount[30] >= 2)
			{
				this._QuestComplete.Play();
				fl.Add("Primary complete", _Sub.RelativeX, _Sub.RelativeY, 1.0, Color.White);
				gs.AdjustScore(100);
				this._PrimaryStage++;
				this._MobCount[30] = 0;
				lvl.Message = "Our base is saved!";
				lvl.MessageLeft = 280;
			}
			// Kill-X secondary quest: remaining is the target minus the kills of _KillType, so a
			// target of 6 with 6 kills gives 0 and completes. Counts are reset,
			// SetupSecondaryQuest then picks a different type, and a powerup drops at the
			// torpedo's last kill position.
			if (this._IsKillX)
			{
				int remaining = this._KillNumber - this._MobCount[this._KillType];
				if (remaining <= 0)
				{
					fl.Add("Quest complete!", _Sub.RelativeX + 100, _Sub.RelativeY + 25, 1.0, Color.Yellow);
					gs.AdjustScore(100);
					this.ResetCounting(false);
					this.SetupSecondaryQuest(ref se, Left, Top, Width, Height, ref gs);
					this._QuestComplete.Play();
					se.AddPowerup(tor.LastKillRelativeX, tor.LastKillRelativeY);
				}
			}
			// The special-mob secondary completes on exactly one kill of its type. Counts are
			// reset before the next quest, so its count starts at 0.
			if (this._IsSpecialMob && this._MobCount[this._KillType] == 1)
			{
				fl.Add("Quest complete!", _Sub.RelativeX + 100, _Sub.RelativeY + 25, 1.0, Color.Yellow);
				gs.AdjustScore(100);
				this.ResetCounting(false);
				this.SetupSecondaryQuest(ref se, Left, Top, Width, Height, ref gs);
				this._QuestComplete.Play();
				se.AddPowerup(tor.LastKillRelativeX, tor.LastKillRelativeY);
			}
		}
		/// <summary>
		/// Called once per kill; Update compares these counts with the quest targets on its next
		/// call.
		/// </summary>
		public void AddKill(int Type)
		{
			this._MobCount[Type]++;
		}
		/// <summary>
		/// Overwrites a count outright instead of incrementing it.
		/// </summary>
		public void MobCountChange(int MobType, int MobCount)
		{
			this._MobCount[MobType] = MobCount;
		}
		/// <summary>
		/// Zeroes one type's count. If the active kill-X secondary counts that type, the quest is
		/// dropped, and the next Update picks a new one with a different type.
		/// </summary>
		public void ResetMob(int Type)
		{
			this._MobCount[Type] = 0;
			if (this._IsSecondarySet && this._IsKillX && this._KillType == Type)
			{
				this._IsSecondarySet = false;
			}
		}
		/// <summary>
		/// Types 27 and 25 are left alone so the jellyfish and invasion stage counts survive
		/// secondary quest resets, and so are types 3 and 4 during ship defence (stages 3 and 26)
		/// and type 30 during the two-boss stage (36), so wave and boss kills survive them too.
		/// NoMessage is not read.
		/// </summary>
		public void ResetCounting(bool NoMessage)
		{
			for (int i = 0; i < 40; i++)
			{
				bool IsStageCount = ((i == 3 || i == 4) && (this._PrimaryStage == 3 || this._PrimaryStage == 26)) || (i == 30 && this._PrimaryStage == 36);
				if (i != 27 && i != 25 && !IsStageCount)
				{
					this._MobCount[i] = 0;
				}
			}
		}
		/// <summary>
		/// Only moves the primary quest from stage 0 to 1 and leaves any other stage alone, so
		/// running it every frame changes nothing after the start.
		/// </summary>
		private void SetupPrimaryQuest()
		{
			if (this._PrimaryStage == 0)
			{
				this._PrimaryStage = 1;
			}
		}
		/// <summary>
		/// Sets the secondary quest directly instead of randomly: QuestType 0 is a special-mob
		/// quest on KillType, and 1 means kill KillNumber mobs of KillType. Any other value marks
		/// the secondary as set with neither kind active, so Update neither checks nor replaces it
		/// until ResetSecondaryQuest or Clear.
		/// </summary>
		public void UpdateSecondaryQuest(int QuestType, int KillType, int KillNumber)
		{
			this._IsSecondarySet = true;
			this.ResetCounting(false);
			this._IsSpecialMob = false;
			this._IsKillX = false;
			if (QuestType == 0)
			{
				this._IsSpecialMob = true;
				this._KillType = KillType;
			}
			if (QuestType == 1)
			{
				this._IsKillX = true;
				this._KillType = KillType;
				this._KillNumber = KillNumber;
			}
		}
		/// <summary>
		/// Next(2) gives 0 or 1, choosing a special-mob quest or a kill-X quest with equal odds.
		/// </summary>
		private void SetupSecondaryQuest(ref SeaEnemies se, int Left, int Top, int Width, int Height, ref CurrentGameState gs)
		{
			int i = 0;
			this._IsSecondarySet = true;
			i = this._Rand.Next(2);
			if (i > 2)
			{
				i = 1;
			}
			this.ResetCounting(false);
			this._IsSpecialMob = false;
			this._IsKillX = false;
			if (i == 0)
			{
				this._IsSpecialMob = true;
				int previousKillType = this._KillType;
				// Re-rolls among types 21 to 24 until the type differs from the previous quest's;
				// if the previous type was outside that range, one roll suffices.
				while (this._KillType == previousKillType)
				{
					i = this._Rand.Next(4);
					if (i > 3)
					{
						i = 3;
					}
					this._KillType = i + 21;
				}
				// The special mob is spawned through se, and the quest then waits for one kill of
				// it.
				se.AddSpecial(this._KillType, Left, Top, Width, Height);
				return;
			}
			if (i == 1)
			{
				this._IsKillX = true;
				int previousKillType = this._KillType;
				while (this._KillType == previousKillType)
				{
					// Next(6) gives 0 to 5, and 0 is raised to 1, so types 1 to 5 are chosen, with
					// type 1 at twice the odds of each other type. The loop again forbids
					// repeating the previous type.
					i = this._Rand.Next(6);
					if (i > 5)
					{
						i = 1;
					}
					if (i < 1)
					{
						i = 1;
					}
					this._KillType = i;
				}
				// The target is 1 to 5 plus the current level; level 3, for example, gives 4 to 8
				// kills.
				this._KillNumber = this._Rand.Next(5) + 1 + gs.Level;
			}
		}
		/// <summary>
		/// Draws the horn icon with alpha 150 out of 255.
		/// </summary>
		public void DrawHornIcon(ref SpriteBatch sb, int X, int Y)
		{
			Color color = new Color(255, 255, 255, 150);
			sb.Draw(this._HornIcon, new Vector2(X, Y), color);
		}
		/// <summary>
		/// Draws the primary panel, then the art and two text lines for the current stage, then the
		/// secondary panel, all at fixed screen positions. The stage blocks are independent ifs, so
		/// stages with no block, such as 9 and 24, show only the empty panel.
		/// </summary>
		public void Draw(ref SpriteBatch sp, SeaEnemies se, Battleship bs, int SubX, int SubY, SpriteEntity _Sub)
		{
			sp.Draw(this._QuestPrimary, new Vector2(670f, 75f), Color.White);
			if (this._PrimaryStage == 1)
			{
				sp.Draw(this._Horn, new Vector2(650f, 107f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Find the", new Vector2(720f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "Horn!", new Vector2(729f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 2)
			{
				sp.Draw(this._Horn, new Vector2(650f, 107f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Give the", new Vector2(720f, 115f), Color.Yellow, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "all clear", new Vector2(720f, 145f), Color.Yellow, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				this.DrawHornIcon(ref sp, 520, 350);
			}
			if (this._PrimaryStage == 3 || this._PrimaryStage == 26)
			{
				string text = "refugees";
				if (this._PrimaryStage == 26)
				{
					text = " supply";
				}
				if (bs.BattleshipState == Battleship.ShipState.Arriving)
				{
					sp.Draw(bs.BattleshipTexture, new Vector2(643f, 107f), null, Color.White, 0f, Vector2.Zero, 0.18f, SpriteEffects.None, 1f);
					sp.DrawString(this._QuestFont, "Wait for", new Vector2(720f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
					sp.DrawString(this._QuestFont, text, new Vector2(720f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				}
				if (bs.BattleshipState == Battleship.ShipState.Arrived)
				{
					sp.Draw(bs.BattleshipTexture, new Vector2(643f, 107f), null, Color.White, 0f, Vector2.Zero, 0.18f, SpriteEffects.None, 1f);
					sp.DrawString(this._QuestFont, "Arrived!", new Vector2(720f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
					sp.DrawString(this._QuestFont, "get ready", new Vector2(715f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				}
				// Odd waves show type 4 progress and even waves show type 3, matching the counters
				// Update tests.
				if (bs.BattleshipState == Battleship.ShipState.WaveAttack)
				{
					if (bs.WaveAttack == 1 || bs.WaveAttack == 3 || bs.WaveAttack == 5)
					{
						sp.Draw(se.GetEnemyImage(4), new Vector2(660f, 115f), null, Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.FlipHorizontally, 1f);
						sp.DrawString(this._QuestFont, this._MobCount[4] + " of " + bs.TotalPerWave, new Vector2(675f, 164f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
					}
					if (bs.WaveAttack == 2 || bs.WaveAttack == 4 || bs.WaveAttack == 6)
					{
						sp.Draw(se.GetEnemyImage(3), new Vector2(660f, 115f), null, Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.FlipHorizontally, 1f);
						sp.DrawString(this._QuestFont, this._MobCount[3] + " of " + bs.TotalPerWave, new Vector2(675f, 164f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
					}
					sp.DrawString(this._QuestFont, "Wave", new Vector2(740f, 112f), Color.Black);
					sp.DrawString(this._QuestFont, bs.WaveAttack.ToString(), new Vector2(755f, 138f), Color.Black);
				}
				if (bs.BattleshipState == Battleship.ShipState.Pause)
				{
					sp.Draw(bs.BattleshipTexture, new Vector2(640f, 107f), null, Color.White, 0f, Vector2.Zero, 0.18f, SpriteEffects.None, 1f);
					sp.DrawString(this._QuestFont, "Wait for", new Vector2(720f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
					sp.DrawString(this._QuestFont, "attack!", new Vector2(722f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				}
				if (bs.BattleshipState == Battleship.ShipState.Leaving)
				{
					sp.Draw(bs.BattleshipTexture, new Vector2(640f, 107f), null, Color.White, 0f, Vector2.Zero, 0.18f, SpriteEffects.None, 1f);
					sp.DrawString(this._QuestFont, "Ship is", new Vector2(720f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
					sp.DrawString(this._QuestFont, "leaving!", new Vector2(715f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				}
			}
			if (this._PrimaryStage == 7)
			{
				sp.Draw(se.GetEnemyImage(30), new Vector2(640f, 107f), null, Color.White, 0f, Vector2.Zero, 0.3f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Kill", new Vector2(739f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "Boss!", new Vector2(739f, 140f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 4 || this._PrimaryStage == 5 || this._PrimaryStage == 6)
			{
				// Stages 4, 5 and 6 show enemy images 31, 32 and 33.
				sp.Draw(se.GetEnemyImage(27 + this._PrimaryStage), new Vector2(675f, 117f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Gather", new Vector2(720f, 115f), Color.Yellow, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, this.numShrapnel.ToString("0") + " of 5", new Vector2(720f, 145f), Color.Yellow, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 8 || this._PrimaryStage == 23 || this._PrimaryStage == 37)
			{
				sp.Draw(this._SmallClaw, new Vector2(656f, 107f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Surface", new Vector2(715f, 110f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "For pickup!", new Vector2(705f, 140f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				// The claw is drawn only while lowered. clawTop falls as _ClawPositionY grows, so
				// clawY moves down one pixel per unit; at 225, for example, clawTop is 2178.
				// Horizontally the claw is offset by SubX minus _Sub.RelativeX plus 360, and it is
				// skipped when outside -200 to 1000 across or -500 to 680 down.
				if (this._ClawPositionY > 0.0)
				{
					int clawTop = 2403 - (int)this._ClawPositionY;
					int clawY = SubY - clawTop - this._Claw.Height;
					int clawX = SubX - _Sub.RelativeX + 360;
					if (clawX > -200 && clawX <= 1000)
					{
						if (clawY > -500 && clawY <= 680)
						{
							sp.Draw(this._Claw, new Vector2(clawX, clawY), Color.White);
						}
					}
				}
			}
			if (this._PrimaryStage == 10 || this._PrimaryStage == 13 || this._PrimaryStage == 16 || this._PrimaryStage == 27 || this._PrimaryStage == 30 || this._PrimaryStage == 33)
			{
				sp.Draw(this._SmallClaw, new Vector2(660f, 107f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Find the", new Vector2(720f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "Magnet", new Vector2(727f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 11 || this._PrimaryStage == 28)
			{
				sp.Draw(this._SmallPod, new Vector2(670f, 117f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Pick up", new Vector2(720f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "Pod", new Vector2(730f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 12 || this._PrimaryStage == 29)
			{
				sp.Draw(this._SmallPod, new Vector2(670f, 117f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Return", new Vector2(727f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "to base", new Vector2(720f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 14 || this._PrimaryStage == 31)
			{
				sp.Draw(this._SmallArm, new Vector2(670f, 122f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Pick up", new Vector2(720f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "Arm", new Vector2(730f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 15 || this._PrimaryStage == 32)
			{
				sp.Draw(this._SmallArm, new Vector2(670f, 122f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Return", new Vector2(727f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "to base", new Vector2(720f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 17 || this._PrimaryStage == 34)
			{
				sp.Draw(this._SmallDish, new Vector2(670f, 122f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Pick up", new Vector2(720f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "Dish", new Vector2(730f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 18 || this._PrimaryStage == 35)
			{
				sp.Draw(this._SmallDish, new Vector2(670f, 122f), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Return", new Vector2(727f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "to base", new Vector2(720f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 19)
			{
				sp.Draw(se.GetEnemyImage(25), new Vector2(660f, 110f), null, Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.FlipHorizontally, 1f);
				sp.DrawString(this._QuestFont, "Kill", new Vector2(739f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "the spy", new Vector2(733f, 140f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 20)
			{
				sp.Draw(se.GetEnemyImage(26), new Vector2(680f, 125f), null, Color.White, 0f, Vector2.Zero, 0.6f, SpriteEffects.FlipHorizontally, 1f);
				sp.DrawString(this._QuestFont, "Rescue", new Vector2(730f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "Black Box", new Vector2(727f, 140f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 21)
			{
				sp.Draw(se.GetEnemyImage(26), new Vector2(680f, 125f), null, Color.White, 0f, Vector2.Zero, 0.6f, SpriteEffects.FlipHorizontally, 1f);
				sp.DrawString(this._QuestFont, "Return", new Vector2(727f, 115f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, "to base", new Vector2(720f, 145f), Color.Black, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 22)
			{
				sp.Draw(se.GetEnemyImage(25), new Vector2(660f, 110f), null, Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.FlipHorizontally, 1f);
				sp.DrawString(this._QuestFont, "Invasion", new Vector2(722f, 115f), Color.Yellow, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, this._MobCount[25].ToString("0") + " of 10", new Vector2(720f, 145f), Color.Yellow, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 25)
			{
				sp.Draw(se.GetEnemyImage(27), new Vector2(660f, 110f), null, Color.White, 0f, Vector2.Zero, 0.3f, SpriteEffects.FlipHorizontally, 1f);
				sp.DrawString(this._QuestFont, "Kill", new Vector2(729f, 115f), Color.Yellow, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, this._MobCount[27].ToString("0") + " of 30", new Vector2(720f, 145f), Color.Yellow, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			if (this._PrimaryStage == 36)
			{
				sp.Draw(se.GetEnemyImage(30), new Vector2(640f, 107f), null, Color.White, 0f, Vector2.Zero, 0.3f, SpriteEffects.None, 1f);
				sp.DrawString(this._QuestFont, "Kill", new Vector2(739f, 115f), Color.Yellow, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
				sp.DrawString(this._QuestFont, this._MobCount[30].ToString("0") + " of 2", new Vector2(720f, 145f), Color.Yellow, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);
			}
			sp.Draw(this._QuestSecondary, new Vector2(670f, 200f), Color.White);
			if (this._IsKillX)
			{
				sp.Draw(se.GetEnemyImage(this._KillType), new Vector2(655f, 235f), null, Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.FlipHorizontally, 1f);
				// Remaining is computed as in Update and shown without clamping.
				int remaining = this._KillNumber - this._MobCount[this._KillType];
				sp.DrawString(this._QuestFont, "x " + remaining, new Vector2(735f, 240f), Color.Black);
			}
			if (this._IsSpecialMob)
			{
				float scale = 0.5f;
				// Types 23 and 24 are drawn at scale 0.3 and labelled mini boss; the early return
				// skips the find label.
				if (this._KillType == 23 || this._KillType == 24)
				{
					scale = 0.3f;
				}
				sp.Draw(se.GetEnemyImage(this._KillType), new Vector2(655f, 235f), null, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.FlipHorizontally, 1f);
				if (this._KillType == 23 || this._KillType == 24)
				{
					sp.DrawString(this._QuestFont, "mini", new Vector2(738f, 225f), Color.Black);
					sp.DrawString(this._QuestFont, "boss", new Vector2(738f, 245f), Color.Black);
					return;
				}
				sp.DrawString(this._QuestFont, "find", new Vector2(738f, 240f), Color.Black);
			}
		}
	}
}
