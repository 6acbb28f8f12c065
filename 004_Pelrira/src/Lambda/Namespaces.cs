// The in-house client framework is imported under two names: Trads.Lambda (clsLicenseHandler,
// frmLicense_en, clsClientCache) and Milazo.Lambda (clsTextLogger, clsClientBase, common). Its one set
// of classes stands in Trads.Lambda; the global using lets the files that import Milazo.Lambda reach it.
global using Trads.Lambda;

namespace Milazo.Lambda
{
}
