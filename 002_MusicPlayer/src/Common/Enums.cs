/*
 * Enumerations shared by the player, the selectors, the playlist add flow and the search results;
 * CategoryItemType values are stored as int in SearchModel.ItemType.
 */
namespace MusicPlayer.Common
{
    public enum EventType
    {
        PlaybackCompleted,
        Error
    }

    public enum RepeatMode
    {
        Off,
        RepeatAll
    }

    public enum ShuffleMode
    {
        Off,
        On
    }

    /// <summary>
    /// What a SelectorView does with the chosen items when Done is clicked.
    /// </summary>
    public enum OperationViewType
    {
        Share,
        Delete,
        AddToPlaylist,
        AddToCurrentPlaylist,
        RemoveFromCurrentPlaylist
    }

    /// <summary>
    /// The outcome of adding chosen tracks to a playlist, returned by
    /// PlaylistSelectorViewModel.AddTracksToPlaylist and carried by PlaylistMemberAddEventArgs.
    /// </summary>
    public enum PlaylistMemberAddStatus
    {
        Added,
        Cancelled,
        MemberCountExceeded,
        PlaylistCreationFailed,
        Failed
    }

    public enum SubContentViewType
    {
        ArtistDetails,
        AlbumDetails
    }

    public enum CategoryItemType
    {
        Artist,
        Album,
        Track
    }
}
