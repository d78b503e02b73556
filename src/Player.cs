/*
 * Holds one participant, either a human tied to a gamepad slot or a computer opponent, together
 * with the hand, score, played flag and cursor that the game updates during play. The two
 * constructors differ in identity: the computer one uses pad index -1 and a fixed tag. The human
 * one starts as a numbered guest and takes the gamer tag and picture from a signed-in profile when
 * one is found for that pad.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace PokerSquares
{
    public class Player
    {
        // A player is a human, OR a simulated player in the form of the computer


        int padIndex;

        string gamerTag;
        Texture2D gamerPic;
        Hand hand;

        int score;
        bool played;

        Coordinate cursor;

        bool isAI;
        ComputerLevel computerLevel;


        public int PadIndex
        {
            get { return padIndex; }
        }

        public string GamerTag
        {
            get { return gamerTag; }
        }

        public Texture2D GamerPic
        {
            get { return gamerPic; }
            set { gamerPic = value; }
        }

        public Hand Hand
        {
            get { return hand; }
        }

        public int Score
        {
            get { return score; }
            set { score = value; }
        }

        public bool Played
        {
            get { return played; }
            set { played = value; }
        }

        public Coordinate Cursor
        {
            get { return cursor; }
            set { cursor = value; }
        }

        public bool IsAI
        {
            get { return isAI; }
        }

        public ComputerLevel ComputerLevel
        {
            get { return computerLevel; }
            set { computerLevel = value; }
        }

        


        // Computer Player
        public Player(ComputerLevel cl, Texture2D pic)
        {
            // -1 marks no controller, which the InputStates pad queries treat as giving no input.
            padIndex = -1;
            isAI = true;
            hand = new Hand();
            gamerTag = "A.I.";
            gamerPic = pic;
            computerLevel = cl;
        }


        // Human Player
        public Player(int index, Texture2D unknownGamerPic)
        {
            padIndex = index;
            isAI = false;
            hand = new Hand();

            // Guest names count from 1, so pad index 0 becomes "Guest 1".
            gamerTag = "Guest " + (index + 1);
            gamerPic = unknownGamerPic;

            SignedInGamer sig = PokerSquaresGame.findSignedInGamer(padIndex);
            if (sig != null)
            {
                gamerTag = sig.Gamertag;
                GamerProfile gp = sig.GetProfile();
                // The profile may be unavailable; the signed-in gamer tag is then still used, but
                // the placeholder picture stays.
                if (gp != null)
                {
                    gamerPic = gp.GamerPicture;
                }
            }
        }


    }
}
