// Scene "TestAI": built in code with only the objects, fields and wiring its scripts use.
using UnityEngine;

public static class TestAIScene
{
    public static void Create()
    {
        Build.Add<Test>("Test", null);
    }
}
