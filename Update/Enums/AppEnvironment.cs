/*
 * Names the deployment stages, numbered from dev (0) up to prod (4).
 */
namespace Update.Enums
{
    public enum AppEnvironment
    {
        dev =0,
        demo = 1,
        qa = 2,
        stg = 3,
        prod = 4,


    }
}
