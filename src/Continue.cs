/*
 * Holds a continue offer's cost and move count; only the JsonProperty fields are serialized.
 */
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class Continue
{
	[JsonProperty]
	public int m_cost;
	[JsonProperty]
	public int m_numberOfMoves;
}
