using UnityEngine;

/// <summary>
/// Score a bomb button gives for each of its bombs left at the end of a round.
/// </summary>
public class AddScore : MonoBehaviour {

	public int m_score;
}
