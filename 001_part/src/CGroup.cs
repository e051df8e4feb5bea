/*
 * Holds a group's id, its bytes, a name, a member Hashtable and a lock object.
 */
using System.Collections;

public class CGroup
{
    public byte[] 編號bt;
    public int 編號;
    public string 名稱;
    public Hashtable c玩家;
    public object L_Sync = new object();

    public CGroup()
    {
        c玩家 = new Hashtable();
    }
}
