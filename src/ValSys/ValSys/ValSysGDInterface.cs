/*
 * Declares the dispatch-only COM interface ValSys exposes; the DispIds fix the numbers late-bound
 * clients use to open, query and close.
 */
using System;
using System.Runtime.InteropServices;

namespace ValSys
{
    [Guid("7F322B57-C208-436D-BF91-FAB979A078F1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ValSysGDInterface
    {
        #region Methods

        [DispId(1)]
        bool OpenValSysDB(string sConnectionString);

        [DispId(2)]
        bool CloseValSysDB();

        [DispId(3)]
        ADODB.Recordset GetValue(ValSysGDEnum eRequestedCtrl, string sColumnName, string sRequestedRecord);

        #endregion
    }
}
