// Stand-in for prime31's D debug snippet: only the asserts src calls; a failed check is logged
// as an error.
using UnityEngine;

public static class D
{
    public static void assert(bool p_bCondition)
    {
        assert(p_bCondition, "Assertion failed");
    }

    public static void assert(bool p_bCondition, string p_strMessage)
    {
        if (!p_bCondition)
        {
            Debug.LogError(p_strMessage);
        }
    }
}
