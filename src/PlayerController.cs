/*
 * Holds one player's movement speeds and flags; DemonController marks that player as the monster.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed_normal;
    public float speed_run;
    public bool canMove;
    public bool canRun;
    public bool isMonster;

    public void DemonController() // this player becomes the monster
    {
        isMonster = true;
    }
}
