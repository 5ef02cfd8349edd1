// Cast from MemberConfigItem.m_gender.
public enum MemberGender
{
    Male = 0,
    Female = 1,
}
