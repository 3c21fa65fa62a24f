// ランキングのキャッシュ（DBuserList.rankingCache）
public class RankingData {
	/// <summary>
	/// Each array starts null until a caller assigns it.
	/// </summary>
	public string[]	userNames;
	public string[]	userObjectIds;
	public long[]	userValues;
	public string[]	userCountries;
}
