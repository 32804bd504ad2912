/*
 * Hands out sequential ids from one static counter; ResetIdOffset restarts numbering at 1.
 */
using UnityEngine;
using dorveno;

public class UniqueId : MonoBehaviour
{
    public int id;
    static int s_oldId = 0;

    public void RebuildId()
    {
        s_oldId++;
        id = s_oldId;
    }


    public static void ResetIdOffset()
    {
        s_oldId = 0;
    }
}
