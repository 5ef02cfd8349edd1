// UIStyler treats names containing "Button" as button styles.
public enum StyleType
{
    None,
    ButtonNormal,
    ButtonLocked,
    Misc,
}
