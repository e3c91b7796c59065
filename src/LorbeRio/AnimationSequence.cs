/*
 * Plays timed, frame-by-frame sprite animations from up to four alternative step lists, with
 * optional per-step sounds, rotations and position offsets, and draws the result with optional
 * shadow, back and overlay layers. Steps are appended by the Add methods, and a caller then drives
 * Update with a running time. The list picked by WhichAnimation fires at most one due step per
 * call; that step sets the current frame, the rotation and the offsets Draw applies. When IsRepeat
 * is set and every step of the active list has fired, all lists are reset so they can fire again.
 * Draw must be called between the caller's SpriteBatch Begin and End.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace LorbeRio
{
    public class AnimationSequence
    {
        /// <summary>
        /// Selects which of the four step lists Update advances and which list CurrentTexture falls
        /// back to. Normal maps to SequenceList, Two to SequenceList2, and so on.
        /// </summary>
        public enum WhichAnimationToShow
        {
            Normal,
            Two,
            Three,
            Four
        }

        /// <summary>
        /// Step lists in insertion order. Each Update call scans the active list from the start and
        /// fires the first step that is not yet shown and whose time has come.
        /// </summary>
        List<EachSequence> SequenceList;
        List<EachSequence> SequenceList2;
        List<EachSequence> SequenceList3;
        List<EachSequence> SequenceList4;
        /// <summary>
        /// The step most recently created by any Add method, whichever list it went to;
        /// AddSoundToLast attaches its sound to this step.
        /// </summary>
        EachSequence es;
        /// <summary>
        /// The last step fired by Update; Draw adds its PlusX and PlusY to the location. It is null
        /// until the first step fires and is never cleared by the reset methods.
        /// </summary>
        EachSequence DrawES;

        #region Properties
        /// <summary>
        /// Setup sets this to a new GUID string, so each instance starts with a distinct ID unless
        /// a caller overwrites it.
        /// </summary>
        string id;
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        double start_time;
        public double StartTime
        {
            get { return start_time; }
            set { start_time = value; }
        }

        /// <summary>
        /// The time last passed to Update, compared against each step's Time; the reset methods set
        /// it to 0.
        /// </summary>
        double current_time;
        public double CurrentTime
        {
            get { return current_time; }
            set { current_time = value; }
        }

        bool isvisible;
        public bool IsVisible
        {
            get { return isvisible; }
            set { isvisible = value; }
        }

        /// <summary>
        /// When true, Update resets all step lists once every step of the active list has fired.
        /// </summary>
        bool isrepeat;
        public bool IsRepeat
        {
            get { return isrepeat; }
            set { isrepeat = value; }
        }

        WhichAnimationToShow which_animation;
        public WhichAnimationToShow WhichAnimation
        {
            get { return which_animation; }
            set { which_animation = value; }
        }

        /// <summary>
        /// Texture of the last fired step. It becomes null again when a rotation or offset step
        /// fires, because those steps carry no texture.
        /// </summary>
        Texture2D current_texture;
        private Texture2D _CurrentTexture
        {
            get { return current_texture; }
            set { current_texture = value; }
        }

        /// <summary>
        /// Changed only by steps with a non-zero Rotate, so no step can return the rotation to 0.
        /// Draw passes it to every layer.
        /// </summary>
        float current_rotate;
        public float CurrentRotate
        {
            get { return current_rotate; }
            set { current_rotate = value; }
        }



        Vector2 location;
        public Vector2 AnimationLocation
        {
            get { return location; }
            set { location = value; }
        }


        /// <summary>
        /// Drawn under the current frame on every Draw. The AnimationTexture setter writes it, and
        /// CurrentTexture returns it before falling back to any list.
        /// </summary>
        Texture2D back_texture;
        public Texture2D BackTexture
        {
            get { return back_texture; }
            set { back_texture = value; }
        }

        /// <summary>
        /// When set, Draw renders this first, faintly, in its own sprite batch pass.
        /// </summary>
        Texture2D shadow_texture; 
        public Texture2D ShadowTexture
        {
            get { return shadow_texture; }
            set { shadow_texture = value; }
        }

        /// <summary>
        /// Drawn last, on top of every other layer.
        /// </summary>
        Texture2D overlay_texture;
        public Texture2D OverlayTexture
        {
            get { return overlay_texture; }
            set { overlay_texture = value; }
        }


        SpriteEffects currenteffect;
        public SpriteEffects CurrentEffect
        {
            get { return currenteffect; }
            set { currenteffect = value; }
        }


        #endregion

        /// <summary>
        /// Setup must run first, because it creates the four lists that the Add, Update and
        /// CurrentTexture members read.
        /// </summary>
        public AnimationSequence()
        {
            Setup();

            this.CurrentEffect = SpriteEffects.None;
            this.WhichAnimation = WhichAnimationToShow.Normal;
        }


        public Texture2D CurrentTexture
        {
            get
            {
                // With no fired frame, this falls back in turn to BackTexture, then the first step
                // of the list chosen by WhichAnimation, then the first step of SequenceList, and
                // otherwise null. The first step of a list may be a rotation or offset step, whose
                // Texture is null.
                if (_CurrentTexture == null)
                {
                    if (BackTexture != null)
                    {
                        return BackTexture;
                    }
                    if ((WhichAnimation == WhichAnimationToShow.Normal) && (SequenceList.Count > 0))
                        return SequenceList.First().Texture;
                    if ((WhichAnimation == WhichAnimationToShow.Two) && (SequenceList2.Count > 0))
                        return SequenceList2.First().Texture;
                    if ((WhichAnimation == WhichAnimationToShow.Three) && (SequenceList3.Count > 0))
                        return SequenceList3.First().Texture;
                    if ((WhichAnimation == WhichAnimationToShow.Four) && (SequenceList4.Count > 0))
                        return SequenceList4.First().Texture;
                    if (SequenceList.Count > 0)
                        return SequenceList.First().Texture;
                    return null;
                }
                else
                    return _CurrentTexture;
            }

            set
            {
                _CurrentTexture = value;
            }
        }


        /// <summary>
        /// Calling this again on a used instance discards all added steps, hides the sequence and
        /// gives it a new ID. It leaves the current frame, rotation and DrawES untouched.
        /// </summary>
        public void Setup()
        {
            SequenceList = new List<EachSequence>();
            SequenceList2 = new List<EachSequence>();
            SequenceList3 = new List<EachSequence>();
            SequenceList4 = new List<EachSequence>();
            this.IsVisible = false;
            this.StartTime = 0;
            this.CurrentTime = 0;
            this.IsRepeat = false;
            this.ID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Appends a texture step with no rotation or offset to SequenceList. Passing IsShown as
        /// false lets the step fire; passing true makes Update skip it until a reset clears the
        /// flag.
        /// </summary>
        public void Add(Texture2D Txt, double t, bool IsShown)
        {
            es = new EachSequence();
            es.IsShown = IsShown;
            es.Texture = Txt;
            es.Time = t;
            es.Rotate = 0;
            es.PlusX = 0;
            es.PlusY = 0;
            SequenceList.Add(es);
        }
        /// <summary>
        /// Same as Add, but for SequenceList2; AddTo3 and AddTo4 do the same for the third and
        /// fourth lists.
        /// </summary>
        public void AddTo2(Texture2D Txt, double t, bool IsShown)
        {
            es = new EachSequence();
            es.IsShown = IsShown;
            es.Texture = Txt;
            es.Time = t;
            es.Rotate = 0;
            es.PlusX = 0;
            es.PlusY = 0;
            SequenceList2.Add(es);
        }
        public void AddTo3(Texture2D Txt, double t, bool IsShown)
        {
            es = new EachSequence();
            es.IsShown = IsShown;
            es.Texture = Txt;
            es.Time = t;
            es.Rotate = 0;
            es.PlusX = 0;
            es.PlusY = 0;
            SequenceList3.Add(es);
        }
        public void AddTo4(Texture2D Txt, double t, bool IsShown)
        {
            es = new EachSequence();
            es.IsShown = IsShown;
            es.Texture = Txt;
            es.Time = t;
            es.Rotate = 0;
            es.PlusX = 0;
            es.PlusY = 0;
            SequenceList4.Add(es);
        }

        /// <summary>
        /// Appends a step with no texture, so when it fires the current frame becomes null. Draw
        /// then shows only the shadow, back and overlay layers until a texture step fires. An r of
        /// 0 leaves the previous rotation in place.
        /// </summary>
        public void AddRotate(float r, double t, bool IsShown)
        {
            es = new EachSequence();
            es.IsShown = IsShown;
            es.Time = t;
            es.Rotate = r;
            es.PlusX = 0;
            es.PlusY = 0;
            SequenceList.Add(es);
        }
        /// <summary>
        /// This step also has no texture, with the same effect on the current frame. The offsets do
        /// not accumulate: Draw uses only the last fired step's PlusX and PlusY, so they drop back
        /// to 0 when the next step fires.
        /// </summary>
        public void AddXYChange(float PlusX, float PlusY, double t, bool IsShown)
        {
            es = new EachSequence();
            es.IsShown = IsShown;
            es.Time = t;
            es.Rotate = 0;
            es.PlusX = PlusX;
            es.PlusY = PlusY;
            SequenceList.Add(es);
        }

        /// <summary>
        /// Does nothing before any step has been added. Because all Add methods share es, the sound
        /// goes on whichever step was created last, in any list.
        /// </summary>
        public void AddSoundToLast(SoundEffect se)
        {
            if (es != null)
            {
                es.IsPlayed = false;
                es.Sound = se;
            }
        }

        /// <summary>
        /// Clears the fired flags in all four lists but leaves IsPlayed set. A step's sound
        /// therefore plays at most once over the instance's life, even when the animation repeats.
        /// </summary>
        public void ResetShown()
        {
            this.CurrentTime = 0;

            foreach (EachSequence e in SequenceList)
            {
                e.IsShown = false;
            }
            if (SequenceList2 != null)
            {
                foreach (EachSequence e in SequenceList2)
                {
                    e.IsShown = false;
                }
            }
            if (SequenceList3 != null)
            {
                foreach (EachSequence e in SequenceList3)
                {
                    e.IsShown = false;
                }
            }
            if (SequenceList4 != null)
            {
                foreach (EachSequence e in SequenceList4)
                {
                    e.IsShown = false;
                }
            }
        }
        /// <summary>
        /// Clears only SequenceList2's flags; ResetShown3 and ResetShown4 do the same for their own
        /// lists. The repeat path in Update2 to Update4 calls ResetShown instead.
        /// </summary>
        public void ResetShown2()
        {
            this.CurrentTime = 0;

            if (SequenceList2 != null)
            {
                foreach (EachSequence e in SequenceList2)
                {
                    e.IsShown = false;
                }
            }
        }
        public void ResetShown3()
        {
            this.CurrentTime = 0;

            if (SequenceList3 != null)
            {
                foreach (EachSequence e in SequenceList3)
                {
                    e.IsShown = false;
                }
            }
        }
        public void ResetShown4()
        {
            this.CurrentTime = 0;

            if (SequenceList4 != null)
            {
                foreach (EachSequence e in SequenceList4)
                {
                    e.IsShown = false;
                }
            }
        }

        /// <summary>
        /// Moves the base location; Draw applies the step offsets on top of it.
        /// </summary>
        public void AdjustY(float Y)
        {
            this.AnimationLocation = new Vector2(this.AnimationLocation.X, this.AnimationLocation.Y + Y);
        }

        public void AdjustX(float X)
        {
            this.AnimationLocation = new Vector2(this.AnimationLocation.X + X, this.AnimationLocation.Y);
        }

        /// <summary>
        /// t is a running time in the same units as the steps' Time values. Only the list matching
        /// WhichAnimation advances.
        /// </summary>
        public void Update(double t)
        {
            if (WhichAnimation == WhichAnimationToShow.Normal)
                Update1(t);
            if (WhichAnimation == WhichAnimationToShow.Two)
                Update2(t);
            if (WhichAnimation == WhichAnimationToShow.Three)
                Update3(t);
            if (WhichAnimation == WhichAnimationToShow.Four)
                Update4(t);
        }
        #region
        /// <summary>
        /// Fires at most one step per call because of the break. Example: with steps at 0, 100 and
        /// 200 and a first call at t = 250, only the step at 0 fires. The next two calls fire 100
        /// and then 200, one per call.
        /// </summary>
        public void Update1(double t)
        {
            this.CurrentTime = t;

            foreach (EachSequence e in SequenceList)
            {
                if (!e.IsShown)
                {
                    if (CurrentTime >= e.Time)
                    {
                        e.IsShown = true;
                        _CurrentTexture = e.Texture;

                        if (e.Rotate != 0)
                            CurrentRotate = e.Rotate;

                        DrawES = e;
                        //Play Sound
                        if (!e.IsPlayed)
                        {
                            if (e.Sound != null)
                            {
                                e.IsPlayed = true;
                                e.Sound.Play();
                            }
                        }
                        break;
                    }
                }
            }

            int CountTotal = 0;
            int CountShown = 0;

            foreach (EachSequence e in SequenceList)
            {
                CountTotal++;
                if (e.IsShown == true)
                    CountShown++;
            }
            // With an empty list both counts are 0, so a repeating sequence resets on every call.
            if (CountShown == CountTotal)
            {
                if (IsRepeat)
                {
                    // The reset sets CurrentTime to 0, but the next call overwrites it with t.
                    // Steps therefore fire again only as the caller's t passes their times. If t
                    // keeps growing, every step is already due, and the steps refire one per call.
                    ResetShown();
                }
            }
        }
        #endregion

        /// <summary>
        /// Same logic as Update1, over SequenceList2; Update3 and Update4 follow the same pattern
        /// for their lists. On completion with IsRepeat set, all four lists are reset, not only
        /// this one.
        /// </summary>
        public void Update2(double t)
        {
            this.CurrentTime = t;

            foreach (EachSequence e in SequenceList2)
            {
                if (!e.IsShown)
                {
                    if (CurrentTime >= e.Time)
                    {
                        e.IsShown = true;
                        _CurrentTexture = e.Texture;

                        if (e.Rotate != 0)
                            CurrentRotate = e.Rotate; 
                        DrawES = e;
                        
                        //Play Sound
                        if (!e.IsPlayed)
                        {
                            if (e.Sound != null)
                            {
                                e.IsPlayed = true;
                                e.Sound.Play();
                            }
                        }
                        break;
                    }
                }
            }

            int CountTotal = 0;
            int CountShown = 0;

            foreach (EachSequence e in SequenceList2)
            {
                CountTotal++;
                if (e.IsShown == true)
                    CountShown++;
            }
            if (CountShown == CountTotal)
            {
                if (IsRepeat)
                {
                    ResetShown();
                }
            }
        }

        public void Update3(double t)
        {
            this.CurrentTime = t;

            foreach (EachSequence e in SequenceList3)
            {
                if (!e.IsShown)
                {
                    if (CurrentTime >= e.Time)
                    {
                        e.IsShown = true;
                        _CurrentTexture = e.Texture;

                        if (e.Rotate != 0)
                            CurrentRotate = e.Rotate;

                        DrawES = e;
                        //Play Sound
                        if (!e.IsPlayed)
                        {
                            if (e.Sound != null)
                            {
                                e.IsPlayed = true;
                                e.Sound.Play();
                            }
                        }
                        break;
                    }
                }
            }

            int CountTotal = 0;
            int CountShown = 0;

            foreach (EachSequence e in SequenceList3)
            {
                CountTotal++;
                if (e.IsShown == true)
                    CountShown++;
            }
            if (CountShown == CountTotal)
            {
                if (IsRepeat)
                {
                    ResetShown();
                }
            }
        }

        public void Update4(double t)
        {
            this.CurrentTime = t;

            foreach (EachSequence e in SequenceList4)
            {
                if (!e.IsShown)
                {
                    if (CurrentTime >= e.Time)
                    {
                        e.IsShown = true;
                        _CurrentTexture = e.Texture;

                        if (e.Rotate != 0)
                            CurrentRotate = e.Rotate; 
                        DrawES = e;
                      
                        //Play Sound
                        if (!e.IsPlayed)
                        {
                            if (e.Sound != null)
                            {
                                e.IsPlayed = true;
                                e.Sound.Play();
                            }
                        }
                        break;
                    }
                }
            }

            int CountTotal = 0;
            int CountShown = 0;

            foreach (EachSequence e in SequenceList4)
            {
                CountTotal++;
                if (e.IsShown == true)
                    CountShown++;
            }
            if (CountShown == CountTotal)
            {
                if (IsRepeat)
                {
                    ResetShown();
                }
            }
        }

        /// <summary>
        /// Unlike CurrentTexture, this getter never falls back to a step list, and its setter
        /// writes BackTexture rather than the current frame.
        /// </summary>
        public Texture2D AnimationTexture
        {
            get
            {
                if (_CurrentTexture != null)
                    return _CurrentTexture;
                else
                {
                    if (BackTexture != null)
                        return BackTexture;
                    else
                        return null;
                }

            }

            set
            {
                BackTexture = value;
            }
        }
        /// <summary>
        /// The caller must already have begun sb. Layers are drawn in the order shadow, back,
        /// current frame, overlay. Each uses the same rotation, origin, scale fSize and effect, at
        /// AnimationLocation plus the last fired step's offsets.
        /// </summary>
        public void Draw(ref SpriteBatch sb, Vector2 origin, float fSize)
        {
            Vector2 tmp;
            if (DrawES != null)
            {
                tmp = new Vector2(this.AnimationLocation.X + DrawES.PlusX, this.AnimationLocation.Y + DrawES.PlusY);
            }
            else
            {
                tmp = new Vector2(this.AnimationLocation.X, this.AnimationLocation.Y);
            }

            if (ShadowTexture != null)
            {
                // Ends the caller's batch to draw the shadow with non-premultiplied blending at
                // alpha 55 of 255, then restarts with a default Begin. Any settings the caller
                // passed to its own Begin therefore do not apply to the later layers.
                sb.End();
                sb.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                sb.Draw(ShadowTexture, tmp, null, new Color(255,255,255,55), this.CurrentRotate, origin, fSize, this.CurrentEffect, 0);
                sb.End();
                sb.Begin();
            }

            if (BackTexture != null)
            {
                sb.Draw(BackTexture, tmp, null, Color.White, this.CurrentRotate, origin, fSize, this.CurrentEffect, 0);
            }


            if (_CurrentTexture != null)
            {
                sb.Draw(_CurrentTexture, tmp, null, Color.White, this.CurrentRotate, origin, fSize, this.CurrentEffect, 0);
                
            }

            if (OverlayTexture != null)
            {
                // With no current frame (none fired yet, or a rotation or offset step fired last)
                // the overlay is drawn uncentred.
                if (_CurrentTexture != null && OverlayTexture.Width < _CurrentTexture.Width)
                {
                    // Centres a narrower overlay on the frame. For example, a 64x64 frame with a
                    // 32x16 overlay gives addX = 32 - 16 = 16 and addY = 32 - 8 = 24. These
                    // offsets are in screen pixels and are not scaled by fSize or rotated.
                    int addX = (_CurrentTexture.Width / 2) - (OverlayTexture.Width / 2);
                    // Only widths are compared, so a narrower but taller overlay is still centred,
                    // with a negative addY.
                    int addY = (_CurrentTexture.Height / 2) - (OverlayTexture.Height / 2);
                    Vector2 overlayLocation = new Vector2(tmp.X + addX, tmp.Y + addY);
                    sb.Draw(OverlayTexture, overlayLocation, null, Color.White, this.CurrentRotate, origin, fSize, this.CurrentEffect, 0);
                
                }
                else
                {
                    // An overlay at least as wide as the frame is drawn at the same position as
                    // the frame.
                    sb.Draw(OverlayTexture, tmp, null, Color.White, this.CurrentRotate, origin, fSize, this.CurrentEffect, 0);
                }
            }
                
        }

    }

    /// <summary>
    /// One timed step of an animation: an optional texture, an optional sound, and the rotation and
    /// offsets applied when it fires.
    /// </summary>
    class EachSequence
    {

        Texture2D texture;
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        /// <summary>
        /// The step fires once the time passed to Update reaches this value.
        /// </summary>
        double time;
        public double Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// Set when the step fires; a step with this flag true is skipped until a reset clears it.
        /// </summary>
        bool isshown;
        public bool IsShown
        {
            get { return isshown; }
            set { isshown = value; }
        }


        SoundEffect sound;
        public SoundEffect Sound
        {
            get { return sound; }
            set { sound = value; }
        }

        /// <summary>
        /// Set when the sound first plays; AnimationSequence never clears it.
        /// </summary>
        bool isplayed;
        public bool IsPlayed
        {
            get { return isplayed; }
            set { isplayed = value; }
        }


        float rotate;
        public float Rotate
        {
            get { return rotate; }
            set { rotate = value; }
        }

        /// <summary>
        /// Offset added to AnimationLocation in Draw while this is the last fired step.
        /// </summary>
        float plusX;
        public float PlusX
        {
            get { return plusX; }
            set { plusX = value; }
        }


        float plusY;
        public float PlusY
        {
            get { return plusY; }
            set { plusY = value; }
        }

    }
}
