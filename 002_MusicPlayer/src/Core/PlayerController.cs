/*
 * Exposes one MusicPlayer through a shared instance and drives it from a stored Uri. Play brings
 * the player back to Idle from whatever state it is in, sets the source, prepares and starts;
 * Resume continues a paused player or otherwise plays Uri from the start. Player events are passed
 * on unchanged through PlayerEventOccurred.
 */
using System;
using Tizen;
using Tizen.Multimedia;
using MusicPlayer.Common;

namespace MusicPlayer.Core
{
    internal class PlayerController
    {
        private static readonly PlayerController instance = new PlayerController();
        private readonly MusicPlayer musicPlayer;
        private string uri;

        public event EventHandler<Common.PlayerEventArgs> PlayerEventOccurred;

        private PlayerController()
        {
            musicPlayer = new MusicPlayer();
            
            musicPlayer.PlayerEvent += OnPlayerEvent;
        }

        public static PlayerController Instance
        {
            get
            {
                return instance;
            }
        }

        public string Uri
        {
            get
            {
                return uri;
            }

            set
            {
                uri = value;
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it; control returns to them once preparation is
        /// awaited.
        /// </summary>
        public async void Play()
        {
            if(Uri == null)
            {
                Log.Error("MUSIC_PLAYER", "Please set the uri to play");
                return;
            } 

            Log.Error("MUSIC_PLAYER", "Current player state: "+musicPlayer.State);

            // Steps Playing or Paused through Stop to Ready, then Unprepare to Idle, because
            // SetSource accepts only Idle. For example, a paused player goes Paused, Ready, Idle
            // before the new Uri is set.
            if(musicPlayer.State == PlayerState.Playing || musicPlayer.State == PlayerState.Paused)
            {
                musicPlayer.Stop();
            }

            if(musicPlayer.State == PlayerState.Ready){
                musicPlayer.Unprepare();
            }

            musicPlayer.SetSource(Uri);

            // Prepares only from Idle; MusicPlayer refuses the following Play unless the player
            // reached Ready.
            if(musicPlayer.State == PlayerState.Idle){
                await musicPlayer.PreparePlayer();
            }

            musicPlayer.Play();
        }

        public void Destroy()
        {
            musicPlayer?.DisposePlayer();
        }

        public void SetSource()
        {
            musicPlayer.SetSource(Uri);
        }

        public void Pause()
        {
            musicPlayer.Pause();
        }

        public void Resume()
        {
            if(musicPlayer.State == PlayerState.Paused)
            {
                musicPlayer.Resume();
            }else
            {
                Play();
            }
        }

        public void Stop()
        {
            musicPlayer.Stop();
        }

        public int GetPosition()
        {
            return musicPlayer.GetPosition();
        }

        public async void SetPosition(int pos)
        {
            await musicPlayer.SetPosition(pos);
        }

        private void OnPlayerEvent(object sender, Common.PlayerEventArgs e)
        {
            PlayerEventOccurred?.Invoke(this, e);
        }
    }
}
