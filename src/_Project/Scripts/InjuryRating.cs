public enum InjuryRating
{
    // Value = injuries sustained (P_EconomyManager.GetInjuryRating casts the count); Hospitalised caps it.
    Unscathed = 0,
    Scratched = 1,
    Bruised = 2,
    Injured = 3,
    Hospitalised = 4,
}
