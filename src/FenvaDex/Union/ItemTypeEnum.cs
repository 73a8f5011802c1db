/*
 * Item kinds numbered from 1, either plain text or an input field.
 */
namespace FenvaDex.Union
{
    public enum ItemTypeEnum
    {
        Text = 1,
        Input = 2
    }
}
