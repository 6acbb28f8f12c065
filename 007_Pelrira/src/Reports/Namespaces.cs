// Namespaces that the designer's using lines name and nothing in them is used.
namespace Pelrira.BarCode.Dx { }
namespace Pelrira.BarCode.Qr { }
namespace PgDesigner { }
namespace Pelrira.Reports.Writer { }
namespace Pelrira.Reports.Design_Forms
{
    static class mmClass { }
}
namespace Pelrira.Reports.PelriraReports
{
    static class modCommon { }
}
