/*
 * Numbers scene-parameter columns: ObjectID 0, SceneNumber 1, Delay 2.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GoToSceneParamTableColumns
    {
        ObjectID,
        SceneNumber,
        Delay
    }
}
