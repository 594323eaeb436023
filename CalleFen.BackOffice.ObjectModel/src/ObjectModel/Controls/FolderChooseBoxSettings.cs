/*
 * Settings type for the folder choose box, holding no values.
 */
namespace CalleFen.BackOffice.ObjectModel.Controls
{
    public class FolderChooseBoxSettings
    {
    }
}
