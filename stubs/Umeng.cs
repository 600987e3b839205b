// Stand-in for the Umeng analytics SDK: logs the event.
namespace Umeng
{
    public static class GA
    {
        public static void StartLevel(string level) => UnityEngine.Debug.Log("GA.StartLevel " + level);
    }
}
