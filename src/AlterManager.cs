/*
 * Holds one eagerly created shared AlterManager instance, returned by GetInstence.
 */
using UnityEngine;

public class AlterManager
{
    private static readonly AlterManager _inst=new AlterManager();
    public AlterManager(){

    }
    public static AlterManager GetInstence() {
        return _inst;
    }
}
