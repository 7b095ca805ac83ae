/// <summary>
/// Plain public-field data holder with no logic; every field starts null, including mNPCParameters.
/// </summary>
public class NPCData
{
	public string mUID;
	public string mName;
	public string mTextureName;
    public NPCType mNPCType;
    public string mQuote;
	public string mDescription;
    public System.Collections.Generic.List<string> mNPCParameters;
}
