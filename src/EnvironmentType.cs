/// <summary>
/// One value a region environment; the names match the environment field of the region data.
/// </summary>
public enum EnvironmentType
{
	Forest,
	Desert,
	Snow
}
