using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;
using System.Windows.Media.Animation;

using System.Windows.Browser;


using System.Collections.Generic;


namespace Simon
{
    public partial class Simon : UserControl
    {

        /// <summary>
        /// Scores are kept as two-digit text and parsed back with int.Parse wherever a number is
        /// needed, so they must stay numeric strings.
        /// </summary>
        string CurrentScore = "00";
        string TopScore = "00";

        // Lists are a lot nice to use
        List<int> CurrentGame = new List<int>();
        List<int> CurrentPlayer = new List<int>();

        // Game Play Counters
        int CurrentPosition = 0;
        int PlayerPosition = 0;

        /// <summary>
        /// Stays true while a GameLoop interval runs, so StartLoop cannot start a second replay
        /// chain that would overlap it.
        /// </summary>
        bool GameLoopActive = false;

        public Simon()
        {
            InitializeComponent();

            // Set Default Audio Property
            SimonSounds.AutoPlay = true;
        }


        private void PrefsBtn_Click(object sender, RoutedEventArgs e)
        {
            //Celebrate the click
            PlaySound("Audio/SmallBtnClick.mp3");

            // Fire the burn out button storyboard animations
            PrefsBtnPressed.Begin();

            // Flip the game board over to the credits
            BoardFX.ExecuteFlip();

        }

        /// <summary>
        /// Declared only because the PrefsStateTimer storyboard names it as its Completed handler.
        /// </summary>
        private void PrefsStateTimer_Completed(object sender, EventArgs e)
        {
        }

        private void ScoresBtn_Click(object sender, RoutedEventArgs e)
        {
            //Celebrate the click
            PlaySound("Audio/SmallBtnClick.mp3");

            // Fire the burn out button storyboard animations
            NewBtnPressed.Begin();

            // Show the Top Score on the scoreboard
            FormatScoreBoard(int.Parse(TopScore));

            // Put the current score back in a couple seconds
            TopScoresTimer.Begin();
        }
        /// <summary>
        /// Puts the current score back after the top score has been shown.
        /// </summary>
        private void TopScoresTimer_Completed(object sender, EventArgs e)
        {
            FormatScoreBoard(int.Parse(CurrentScore));
            // Fire the Prefs Btn Animation
            PrefsBtnPressed.Begin();
        }
        private void NewBtn_Click(object sender, RoutedEventArgs e)
        {

            // Play a buzz sound
            PlaySound("Audio/SmallBtnClick.mp3");

            // New Players shouldnt see their own score
            FormatScoreBoard(0);

            //Fire the animation on the New Button
            NewBtnPressed.Begin();

            // begin a new game in a couple seconds
            StartGameTimer.Begin();
        }
        private void StartGameTimer_Completed(object sender, EventArgs e)
        {
            // Clear Out any old game information
            CurrentPosition = 0;
            PlayerPosition = 0;
            CurrentScore = "00";
            // New lists are made, so a round still pending from the last game cannot reuse the old
            // sequence.
            CurrentGame = new List<int>();
            CurrentPlayer = new List<int>();

            // Fire off a Random number btn animation on the base board or machine
            ButtonByIndex(RandomNumber(1,5));

        }

        /// <summary>
        /// After this, CurrentPosition equals CurrentGame.Count, so StartLoop plays nothing until a
        /// full round is finished.
        /// </summary>
        private void ButtonByIndex(int Indexer)
        {
            // Get the next predicted game point of the simon
            CurrentGame.Add(Indexer);
            CurrentPosition++;
            PlayerPosition = 0;

            // Fire the button animation by the button index
            ButtonFireAnimation(Indexer);
            
        }
        /// <summary>
        /// Rewinding to the start lets the same source play again later.
        /// </summary>
        private void Sound_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Stop the sound
            ((MediaElement)sender).Stop();
            ((MediaElement)sender).Position = new TimeSpan(0);
        }

        private void CheckButtonPress(int PressButId)
        {
 
            // Check next button press
            if (CurrentGame.Count > 0)
            {
                // The player's press is compared with the step at PlayerPosition. Example:
                // sequence 2,4,1 and PlayerPosition 1 expects a press of 4.
                if (CurrentGame[PlayerPosition] != PressButId)
                {

                    // Failure Sound
                    PlaySound("Audio/Fail.mp3");

                    // Show the reached score on the Score Board
                    FormatScoreBoard(int.Parse(CurrentScore));

                    //Fire the animation on the New Button
                    NewBtnPressed.Begin();

                    // The game is over: later presses are not checked until New
                    CurrentGame.Clear();
                }
                else
                {
                    // Correct Button Clicked
                    PlayerPosition++;


                    // The whole sequence has been repeated, so the score equals its length, e.g. 3
                    // after matching 2,4,1.
                    if (PlayerPosition == CurrentGame.Count)
                    {

                        // Save the CurrentPlayer Score
                        CurrentPlayer.Add(PressButId);

                        // Save Score

                        int LocalScore = PlayerPosition;
                        CurrentScore = LocalScore.ToString();

                        // Check if this is a new Top Score
                        if (int.Parse(TopScore) < LocalScore)
                        {
                            TopScore = CurrentScore;
                        }

                        // Update the score board if it shows a lower score
                        if (LocalScore > int.Parse(ActiveScoreCount.Text))
                        {

                            FormatScoreBoard(int.Parse(CurrentScore));

                        }

                        // Start the replay process and get a new number
                        PlayerPosition = 0;
                        CurrentPosition = 0;

                        // Add a new position level
                        CurrentGame.Add(RandomNumber(1, 5));

                        // Replay the game in a couple seconds
                        GameLoopStart.Begin();

                    }
                    else
                    {
                        //Fire off the the repeat subroutine
                        StartLoop();
                    }

                }
            }
        }

        private void StartLoop()
        {

            // Check for the gameloop
            if (!(CurrentPosition >= CurrentGame.Count || GameLoopActive))
            {
                GameLoopActive = true;

                // Fire the next Display animaton
                ButtonFireAnimation(CurrentGame[CurrentPosition]);

                // Update our current position
                CurrentPosition++;

                // Delay, interval, and fire another animation
                GameLoop.Begin();

            }
       
        }

        private void GameLoop_Completed(object sender, EventArgs e)
        {
            // Cleared before StartLoop, or its guard would stop the chain.
            GameLoopActive = false;
            StartLoop();
        }

        /// <summary>
        /// Each pad handler plays its tone before checking the press, so on a miss Fail.mp3 is the
        /// sound that plays.
        /// </summary>
        private void Green_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            GreenBtnPressed.Begin();
            // Click Simon Position 1
            PlaySound("Audio/tone1.mp3");
            CheckButtonPress(1);
        }

        private void Red_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RedBtnPressed.Begin();
            // Click Simon Position 2
            PlaySound("Audio/tone2.mp3");
            CheckButtonPress(2);
        }

        private void BlueBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            BlueBtnPressed.Begin();
            // Click Simon Position 4
            PlaySound("Audio/tone4.mp3");
            CheckButtonPress(4);

        }

        private void YellowBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            YellowBtnPressed.Begin();
            // Click Simon Position 3
            PlaySound("Audio/tone3.mp3");
            CheckButtonPress(3);

        }

        private void PlaySound(string SoundFile)
        {
             // Start Playing Computer sound
            SimonSounds.Source = new Uri(SoundFile, UriKind.RelativeOrAbsolute);
            SimonSounds.AutoPlay = true;
            SimonSounds.Play();

        }
        /// <summary>
        /// Pads the score to two digits and caps it at 99. Example: 7 shows "07", 42 shows "42",
        /// 120 shows "99".
        /// </summary>
        private void FormatScoreBoard(int ScoreValue)
        {
            
            // Sets the Sliver Box Score Board Controls as LED Style format
            if (ScoreValue < 10)
            {
                ActiveScoreCount.Text = "0" + ScoreValue.ToString();
            }
            else if (ScoreValue < 100)
            {

                ActiveScoreCount.Text = ScoreValue.ToString();
            }
            else
            {
                ActiveScoreCount.Text = "99";

            }
        }

        
        private void ButtonFireAnimation(int BtnIndex)
        {
            
            // Ids outside 1 to 4 do nothing.
            switch (BtnIndex)
            {
                case 1:

                    GreenBtnPressed.Begin();
                    PlaySound("Audio/tone1.mp3");
                    break;

                case 2:
                    RedBtnPressed.Begin();
                    PlaySound("Audio/tone2.mp3");
                    break;

                case 3:
                    YellowBtnPressed.Begin();
                    PlaySound("Audio/tone3.mp3");
                    break;

                case 4:
                    BlueBtnPressed.Begin();
                    PlaySound("Audio/tone4.mp3");
                    break;
            }

        }
        int RandomNumber(int min, int max)
        {
            // A new Random is made on every call.
            return new Random().Next(min, max);
        }
        
    }
}
