/*
 * Holds four labels and three star objects for a scene to fill, with no behaviour.
 */
using UnityEngine;

public class MissionEnd : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel killedLabel;
	public UILabel objectsLabel;
	public UILabel scoreLabel;
	
	public GameObject leftStar;
	public GameObject middleStar;
	public GameObject rightStar;
}
