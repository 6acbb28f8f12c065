/*
 * Holds one license record as settable properties: status and dates, saved user and payment
 * details, cached product details, and discount and continued-use flags. The type has no behaviour
 * of its own, so any checking or persistence is left to whatever code fills it.
 */
using System;
using System.Management;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text.Json;

namespace Pelrira.License.Services;

public class LicenseData
{
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    public string ProductCode { get; set; } = "";
    public string? LicenseNumber { get; set; }
    /// <summary>
    /// A new instance reads "trial" until another status is assigned.
    /// </summary>
    public string Status { get; set; } = "trial";
    public string? Email { get; set; }
    /// <summary>
    /// Dates are stored as strings, and this type neither parses nor validates them.
    /// </summary>
    public string? TrialStartDate { get; set; }
    public string? TrialEndDate { get; set; }
    public string? RegisterDate { get; set; }
    public string? StopDate { get; set; }
    public string? HddInfo { get; set; }
    public string? Version { get; set; }
    public string Checksum { get; set; } = "";

    // 保存済み情報
    public string? SavedUserName { get; set; }
    public string? SavedUserEmail { get; set; }
    public string? SavedCorporateName { get; set; }
    public string? SavedProductSub { get; set; }
    /// <summary>
    /// Nullable, so an unsaved choice (null) stays distinct from index 0.
    /// </summary>
    public int? SavedSupportIndex { get; set; }
    public int? SavedLicenseCount { get; set; }
    public int? SavedPaymentIndex { get; set; }
    public string? SavedPaymentAddress { get; set; }
    public string? SavedPaymentDate { get; set; }
    /// <summary>
    /// These are plain bools, so an unsaved flag reads the same as false.
    /// </summary>
    public bool SavedNeedEstimate { get; set; }
    public bool SavedNeedDeliveryNote { get; set; }
    public bool SavedNeedInvoice { get; set; }
    public bool SavedNeedReceipt { get; set; }

    // キャッシュ済み製品情報
    public string? CachedProductName { get; set; }
    /// <summary>
    /// Null means no price is cached, not a price of zero.
    /// </summary>
    public int? CachedUnitPrice { get; set; }
    public int? CachedSupportPrice3Year { get; set; }
    public int? CachedSupportPrice5Year { get; set; }
    public string? CachedProductUrl { get; set; }
    public string? CachedProductSubOptions { get; set; }
    public string? CachedProductSubDefault { get; set; }

    // 割引フラグ・継続使用フラグ・有効期限
    public bool DiscountFlag { get; set; }
    public bool ContinuedUseFlag { get; set; }
    public string? ValidUntilDate { get; set; }
}
