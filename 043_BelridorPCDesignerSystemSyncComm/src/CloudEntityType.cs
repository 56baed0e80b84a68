namespace Belridor.PCDesigner.SystemSyncCommon
{

}
