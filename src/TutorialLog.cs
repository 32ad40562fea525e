/*
 * Saved tutorial progress record: last id, finish flag, step, chosen character, codes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialLog : ISavedata
{


	public int lastId { get; set; }
	public bool isFinish { get; set; }
	public int Step { get; set; }
	public int DecideCharID { get; set; }
	public List<string> Codes {get; set;}

}
