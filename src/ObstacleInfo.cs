/*
 * Data shapes for stage layouts: a big stage holds small stages, each with an outer and an inner
 * ring of obstacles plus their rotation settings.
 */
using System.Collections.Generic;

class ObstacleInfo
{
	public float rot;
	public int size;
}
class RingRotInfo
{
	public int BaseSpeed;
	public List<float> RotTime = new List<float>();
	public List<float> AddSpeed = new List<float>();

}
class SmallStageInfo
{
	public List<ObstacleInfo> RingOutside;
	public RingRotInfo RingOutsideInfo;
	public List<ObstacleInfo> RingInside;
	public RingRotInfo RingInsideInfo;
}

class BigStageInfo
{
	public string CoinTex;
	public int BigStageId;
	public List<SmallStageInfo> SmallStages = new List<SmallStageInfo>();

	public void Init(int BigStageId)
	{
		this.BigStageId = BigStageId;
		// The <= bound adds one more entry than the count; e.g. a count of 5 gives 6 entries.
		for (int i = 0; i <= CCGame.GetInstence().BigStageSmallCount[BigStageId]; i++)
		{
			SmallStages.Add(new SmallStageInfo ());
		}
	}
}
