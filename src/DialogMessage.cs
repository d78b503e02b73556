/*
 * Carries what a dialog shows: up to two text lines, whether a continue button appears, an
 * optional list of winners and an optional sound cue fetched from SoundManager. The winners
 * constructor builds its own heading from the list size. The cue is played at most once through
 * playSound and released by stopSound.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace PokerSquares
{
    public class DialogMessage
    {
        private string line1;
        private string line2;
        private bool continueButtonShown;
        private Cue cue;
        private bool cueStarted;

        private List<Player> winners;

        public String Line1
        {
            get { return line1; }
        }

        public String Line2
        {
            get { return line2; }
        }

        public bool ShowContinueButton
        {
            get { return continueButtonShown; }
        }

        public List<Player> Winners
        {
            get { return winners; }
        }


        public DialogMessage(string s1, string s2, bool showContinue)
        {
            winners = null;

            line1 = s1;
            line2 = s2;
            continueButtonShown = showContinue;
            cue = null;
            cueStarted = false;
        }

        public DialogMessage(string s1, string s2, bool showContinue, Sound sound)
        {
            winners = null;

            line1 = s1;
            line2 = s2;
            continueButtonShown = showContinue;
            // getCue yields null when the sound bank did not load, and playSound and stopSound
            // both return early in that case.
            cue = SoundManager.getCue(sound);
            cueStarted = false;
        }

        public DialogMessage(List<Player> ws,  Sound sound)
        {
            winners = ws;

            line1 = "The Winners!";
            // ws must not be null here; a one-element list picks the singular heading, and any
            // other count keeps the plural.
            if (ws.Count == 1)
            {
                line1 = "The Winner!";
            }
            line2 = null;
            continueButtonShown = true;
            cue = SoundManager.getCue(sound);
            cueStarted = false;

        }


        public void playSound()
        {
            if (cue == null)
            {
                return;
            }

            // Repeated calls leave a cue that has already started alone instead of playing it
            // again.
            if (cueStarted)
            {
                return;
            }

            cue.Play();
            cueStarted = true;
        }

        public void stopSound()
        {
            if (cue == null)
            {
                return;
            }

            if (cue.IsPlaying)
            {
                cue.Stop(AudioStopOptions.Immediate);
            }

            // Dropping the cue makes later playSound calls return early, so a stopped dialog stays
            // silent.
            cue = null;
        }



    }
}
