/// <summary>
/// The outcome of one attack. Damage is negative; mDamageReduced is what the shield blocked.
/// </summary>
public class CalculatedDamage
{
	public int mBaseDamage = 0;
	public int mFinalDamage = 0;
	public int mDamageReduced = 0;
	public int mShieldsTaken = 0;
	public bool mbMissed = false;
	public bool mbCritical = false;
}
