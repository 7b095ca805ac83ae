/// <summary>
/// Two localization regions, English and Japanese, in that order.
/// </summary>
public enum LocalizationRegion
{
	English,
	Japanese
}
