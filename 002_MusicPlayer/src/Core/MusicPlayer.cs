/*
 * Wraps a Tizen.Multimedia Player with state checks so each command reaches the player only from
 * states that accept it. The expected order is SetSource while Idle, then PreparePlayer, then
 * Play, Pause, Resume or Stop; Unprepare takes the player back to Idle for a new source. Playback
 * completion and player errors are turned into Common.PlayerEventArgs on PlayerEvent, with errors
 * mapped to readable text and raised on the NUI thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Multimedia;
using Tizen;
using Tizen.NUI;
using MusicPlayer.Common;

namespace MusicPlayer.Core
{
    public class MusicPlayer
    {
        private readonly Player player = new Player();

        public PlayerState State
        {
            get{
                return player.State;
            }   
        }

        public MusicPlayer()
        {
            player.ErrorOccurred += OnErrorOccurred;
            player.PlaybackCompleted += OnPlayBackCompleted;
        }

        public event EventHandler<Common.PlayerEventArgs> PlayerEvent;

        public void SetSource(string uri)
        {
            // On any state other than Idle the call returns without changing the source, so a
            // prepared player must be unprepared first.
            if(State != PlayerState.Idle)
            {
                Log.Error("MUSIC_PLAYER", "Player is not in idle state, can't set source");
                return;
            }
            try{
                Log.Error("MUSIC_PLAYER", "setting uri: "+uri);
                var source = new MediaUriSource(uri);
                player.SetSource(source);
            }catch(UnauthorizedAccessException uae){
                Log.Error("MUSIC_PLAYER", "UnauthorizedAccessException: "+uae.Message);
            }catch(ObjectDisposedException ode){
                Log.Error("MUSIC_PLAYER", "ObjectDisposed: "+ode.Message);
            }catch(InvalidOperationException ioe){
                Log.Error("MUSIC_PLAYER", "InvalidOperationException: "+ioe.Message);
            }
        }

        /// <summary>
        /// Names the commands checked by ValidatePlayerState; these are not the player's own
        /// states.
        /// </summary>
        private enum PlayerValidationState
                        {
                            Start = 0,
                            Stop,
                            Pause,
                            Resume,
                            Position
                        }
        
        public async Task PreparePlayer()
        {
            try{
                // On success the player moves from Idle to Ready, which Play requires.
                await player.PrepareAsync();
            }catch(ObjectDisposedException ode){
                Log.Error("MusicPlayer", "ObjectDisposedException: " + ode.Message);
            }catch(InvalidOperationException ioe){
                Log.Error("MusicPlayer", "InvalidOperationException: " + ioe.Message);
            }catch(Exception ex){
                Log.Error("MUSIC_PLAYER", "Exception : "+ex.Message);

                EmitErrorEvent(ex.Message);
            }
        }

        public void Play()
        {
            if(ValidatePlayerState(PlayerValidationState.Start))
            {
                player.Start();
                
            }else
            {
                Log.Error("MUSIC_PLAYER", "Invalid player state for playing: " + player.State);
            }
        }

        public void Pause()
        {
            if(ValidatePlayerState(PlayerValidationState.Pause))
            {
                player.Pause();
            }
        }

        public void Resume()
        {
            if(ValidatePlayerState(PlayerValidationState.Resume))
            {
                // Resume uses the same Start call as Play and differs only by requiring Paused.
                player.Start();
            }
        }

        public void Stop()
        {
            if(ValidatePlayerState(PlayerValidationState.Stop))
            {
                player.Stop();
            }
        }    

        public int GetPosition()
        {
            if(ValidatePlayerState(PlayerValidationState.Position))
            {
                return player.GetPlayPosition();
            }
            // Outside Ready, Paused or Playing the position is reported as 0 without querying the
            // player.
            return 0;
        }

        public async Task SetPosition(int pos)
        {
            // Seeks with accurate set to false; unlike the other commands there is no state check
            // here.
            await player.SetPlayPositionAsync(pos, false);
        }

        public void Unprepare(){
            player.Unprepare();
        }

        public void DisposePlayer()
        {
            player.Dispose();
        }

        /// <summary>
        /// Maps each command to the states that allow it: Start and Position need Ready, Paused or
        /// Playing; Pause needs Playing; Resume needs Paused; Stop needs Paused or Playing. For
        /// example, calling Pause while Paused returns false, so Pause does nothing. Any other
        /// value returns false.
        /// </summary>
        private bool ValidatePlayerState(PlayerValidationState state)
        {
            if(state == PlayerValidationState.Start || state == PlayerValidationState.Position)
            {
                return (State == PlayerState.Ready || State == PlayerState.Paused || State == PlayerState.Playing);
            }else if(state == PlayerValidationState.Pause)
            {
                return (State == PlayerState.Playing);
            }else if(state == PlayerValidationState.Resume)
            {
                return (State == PlayerState.Paused);
            }else if(state == PlayerValidationState.Stop)
            {
                return ( State == PlayerState.Paused || State == PlayerState.Playing);
            }
            return false;
        }

        private void OnPlayBackCompleted(object sender, EventArgs e)
        {
            PlayerEvent?.Invoke(this, new Common.PlayerEventArgs(EventType.PlaybackCompleted, "Playback Completed"));
            Log.Error("MUSIC_PLAYER", "Playback completed");
        }

        void EmitErrorEvent(object description)
        {
            // The description arrives as object and is cast back to string for the event args.
            PlayerEvent.Invoke(this, new Common.PlayerEventArgs(EventType.Error, (string)description));
        }

        private void OnErrorOccurred(object sender, PlayerErrorOccurredEventArgs e)
        {
            Log.Debug("MUSIC_PLAYER", "ThreadId: " + Thread.CurrentThread.ManagedThreadId + "Error Occured: " + e.Error);
            // Maps the error to text here, then raises the event through NUISynchronizationContext
            // so handlers run on the NUI thread.
            NUISynchronizationContext.InvokeOnNUIThread(EmitErrorEvent, GetErrorDescription(e.Error));
        }

        /// <summary>
        /// Known PlayerError values get specific text; any other value keeps the default message.
        /// </summary>
        private string GetErrorDescription(PlayerError error)
        {
            string errDesc = "Unknown error encountered";

            switch(error)
            {
                case PlayerError.FileNoSpace:
                    errDesc = "Not enough space on device";
                    break;
                case PlayerError.InvalidUri:
                    errDesc = "File path is not valid";
                    break;
                case PlayerError.FileNotFound:
                    errDesc ="File doesn't exists or invalid file";
                    break;
                case PlayerError.InvalidMedia:
                    errDesc = "File type not supported";
                    break;
                case PlayerError.UnsupportedAudioCodec:
                    errDesc = "Audio codec not supported";
                    break;
                case PlayerError.InternalLogic:
                    errDesc = "Player internal error encountered";
                    break;
                default:
                    break;
            }

            return errDesc;
        }
    }
}
