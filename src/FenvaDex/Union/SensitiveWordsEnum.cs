/*
 * Three check results, PASS, REJIECT and UNKNOW, numbered from 1 to 3.
 */
namespace FenvaDex.Union
{
    public enum SensitiveWordsEnum
    {
        PASS = 1,
        REJIECT = 2,
        UNKNOW = 3
    }
}
