// Sales channels, in the order of UM.channelID.
public enum Channel
{
    AppStore,
    TapTap,
    GooglePlay,
    Aplus,
    OV,
    Ali,
}
