// Values are font sizes (cast to int for UIFontSizeConsts.SetFontSize): Small = item description, Small2 = item title.
public enum UIFontSizeEnum
{
    Small = 32,
    Small2 = 37,
}
