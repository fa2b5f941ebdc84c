using UnityEngine;

// The achievements tab of the home screen; HomeManager switches it on and off.
public class AchievementsContent : MonoBehaviour
{
}
