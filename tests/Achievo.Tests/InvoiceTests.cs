/*
 * Runs the invoice claim flows end to end: submit, history filtering, resubmission, challenge,
 * approval and the offline queue. Each test starts a backend, sometimes edits its seeded invoices
 * first, runs scripted phone steps, and then checks both the transcript and the store's invoice
 * records. Shared helpers build step prefixes and write a small file so a real path can be given
 * at the file prompt. The offline sync test depends on the data directory surviving between two
 * Phone.Run calls, so that a queued claim and its file are sent on later reconnections.
 */
using Achievo.Backend;
using Xunit;

namespace Achievo.Tests;

/// <summary>
/// The invoice claim jobs (submit, history, resubmit, challenge, approval, offline queue), each run
/// from the start command against the server stand-in.
/// </summary>
public class InvoiceTests
{
    /// <summary>From the home page: the menu's "Invoice Claim", a photo of the invoice (the next line is its path).</summary>
    private static string[] OpenClaimWithFile(string file) => new[] { "tap 27", "tap 2", "2", file };

    /// <summary>On AddInvoicePage with one file: Add Products, the field, the second product of the search (SKU-TIL-800).</summary>
    private static readonly string[] AddSecondProduct = { "tap 11", "tap 2", "tap 3" };

    /// <summary>
    /// Writes a few fixed bytes as invoice.jpg into the data directory, overwriting any earlier
    /// file. It returns the full path, which the steps enter right after the "2" choice at the file
    /// prompt.
    /// </summary>
    private static string InvoiceFile(string dataDir)
    {
        var file = Path.Combine(dataDir, "invoice.jpg");
        File.WriteAllBytes(file, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 });
        return file;
    }

    /// <summary>
    /// Single throws unless exactly one invoice has the number, so every lookup also checks
    /// uniqueness.
    /// </summary>
    private static InvoiceRecord Invoice(BackendServer server, string number) =>
        server.Store.Data.Invoices.Single(i => i.InvoiceNumber == number);

    [Fact]
    public async Task SubmittedInvoiceWithATappedProductShowsUpInHistory()
    {
        await using var server = await BackendServer.StartAsync();
        var dataDir = Phone.NewDataDirectory();
        // Three days back, entered as yyyy-MM-dd and later compared on its Date part only.
        var dateOfSale = DateTime.Today.AddDays(-3);
        var output = Phone.Run(dataDir, server.InstanceFetchUrl, Phone.SignIn
            .Concat(OpenClaimWithFile(InvoiceFile(dataDir)))
            .Concat(new[] { "type 6 INV-7001", "tap 11", "tap 4" })
            .Concat(new[] { "type 14 5", "type 15 1500", "type 18 North", "tap 18", "tap 8", $"type 8 {dateOfSale:yyyy-MM-dd}", "tap 25" }).ToArray());

        // From the product search onward; the next assertion stops before the item tap, so the
        // product must be listed before it is chosen.
        var products = output[output.IndexOf("> tap 11", StringComparison.Ordinal)..];
        Assert.Contains("4   item     Vitrified Tile 800x800", products[..products.IndexOf("> tap 4", StringComparison.Ordinal)]);
        Assert.Contains("Toast: Invoice submitted successfully: INV-7001", output);
        var history = Phone.LastScreen(output);
        Assert.Contains("== InvoiceHistoryContentPage", history);
        Assert.Contains("Invoice #INV-7001 | ₹1500 | SKU-TIL-800 | Qty: | 5 | Submitted", history);
        var invoice = Invoice(server, "INV-7001");
        // The stored sale date must match the typed day, with any time part ignored.
        Assert.Equal(dateOfSale, invoice.DateOfSale.Date);
        Assert.Equal("NWT001", invoice.OrganisationCode);
        Assert.Equal("invoice.jpg", Assert.Single(invoice.Files).FileName);
    }

    [Fact]
    public async Task SubmitNamesEachMissingPartInTurnAndRefusesADuplicateNumber()
    {
        await using var server = await BackendServer.StartAsync();
        var dataDir = Phone.NewDataDirectory();
        // The order is no number, then no file, then no product, then no selling organisation,
        // then a number the store already holds. Each submit attempt triggers the next check.
        var output = Phone.Run(dataDir, server.InstanceFetchUrl, Phone.SignIn
            .Concat(new[] { "tap 27", "tap 18", "type 4 INV-1001", "tap 18", "tap 2", "2", InvoiceFile(dataDir), "tap 20" })
            .Concat(AddSecondProduct)
            .Concat(new[] { "type 14 5", "type 15 1500", "tap 25", "type 18 North", "tap 18", "tap 25" }).ToArray());

        Assert.Contains("Toast: Please enter the invoice number", output);
        Assert.Contains("Toast: Please upload at least one invoice file", output);
        Assert.Contains("Toast: Please add at least one product", output);
        Assert.Contains("Toast: Selling Organisation is mandatory", output);
        // INV-1001 is already claimed: the server refuses it and the form stays.
        Assert.Contains("Toast: Invoice INV-1001 has already been claimed.", output);
        Assert.Contains("== AddInvoicePage", Phone.LastScreen(output));
        // The refused duplicate did not add a second record.
        Assert.Single(server.Store.Data.Invoices, i => i.InvoiceNumber == "INV-1001");
    }

    [Fact]
    public async Task HistoryFiltersByStatusAndChartsTheChosenYear()
    {
        await using var server = await BackendServer.StartAsync();
        // A year two back has no claims, so its chart shows zero for every month.
        var twoYearsAgo = DateTime.Now.Year - 2;
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Phone.SignIn
            .Concat(new[] { "tap 28", $"pick 5 {twoYearsAgo}", "tap 11", "tap 11", "tap 28" }).ToArray());

        Assert.Contains("chart    BarChart Jan 0 | Feb 0 | Mar 0 | Apr 0 | May 0 | Jun 0 | Jul 0 | Aug 0 | Sep 0 | Oct 0 | Nov 0 | Dec 0", output);
        var filtered = Phone.LastScreen(output);
        // After the status filter only the rejected invoice remains.
        Assert.Contains("Invoice #INV-1002 | ₹15000 | SKU-TIL-800 | Qty: | 10 | Rejected", filtered);
        Assert.DoesNotContain("INV-1001", filtered);
        Assert.DoesNotContain("INV-1003", filtered);
    }

    [Fact]
    public async Task ResubmittingARejectedLineUpdatesThatLineOnly()
    {
        await using var server = await BackendServer.StartAsync();
        // The submitted line first, so the app sends it first, with the rejected line's id.
        Invoice(server, "INV-1002").Lines.Reverse();
        var dataDir = Phone.NewDataDirectory();
        var output = Phone.Run(dataDir, server.InstanceFetchUrl, Phone.SignIn
            .Concat(new[] { "tap 28", "tap 18", "tap 2", "2", InvoiceFile(dataDir), "type 18 12", "type 22 North", "tap 22", "tap 25" }).ToArray());

        Assert.Contains("entry    \"INV-1002\"", output);
        Assert.Contains("Toast: Invoice Resubmitted Successfully...", output);
        Assert.Contains("SKU-TIL-800 | Qty: | 12 | Resubmitted", Phone.LastScreen(output));
        var lines = Invoice(server, "INV-1002").Lines;
        Assert.Equal(2, lines.Count);
        // Only the rejected line changes, to Resubmitted with the new quantity 12; the other keeps
        // its status and quantity 6.
        Assert.Equal(("Resubmitted", 12), (lines[1].Status, lines[1].Quantity));
        Assert.Equal(("Submitted", 6), (lines[0].Status, lines[0].Quantity));
    }

    [Fact]
    public async Task ChallengeOfARejectedLineNeedsAReason()
    {
        await using var server = await BackendServer.StartAsync();
        var output = Phone.Run(Phone.NewDataDirectory(), server.InstanceFetchUrl, Phone.SignIn
            .Concat(new[] { "tap 28", "tap 16", "tap 4", "type 2 The copy is readable", "tap 4" }).ToArray());

        // Only the rejected line (of the three invoices' lines) offers a challenge.
        var history = output[output.IndexOf("> tap 28", StringComparison.Ordinal)..output.IndexOf("> tap 16", StringComparison.Ordinal)];
        // Splitting on the icon marker and subtracting one counts icons within the history slice:
        // exactly one.
        Assert.Equal(1, history.Split("[challenge.png]").Length - 1);
        Assert.Contains("Toast: Please enter a valid reason!", output);
        Assert.Contains("Toast: Invoice Challenged Successfully!", output);
        Assert.Contains("SKU-TIL-800 | Qty: | 10 | Challenged", Phone.LastScreen(output));
        // No reordering in this test, so index 0 is the rejected line in seed order.
        var line = Invoice(server, "INV-1002").Lines[0];
        Assert.Equal(("Challenged", "The copy is readable"), (line.Status, line.Remarks));
    }

    [Fact]
    public async Task ApproverDownloadsTheFileApprovesTheCheckedLineAndRejectsAnotherWithAReason()
    {
        await using var server = await BackendServer.StartAsync();
        // The same fixed bytes back both files so each download can be compared byte for byte.
        var bytes = new byte[] { 0x25, 0x50, 0x44, 0x46, 7, 8 };
        Invoice(server, "INV-1002").Files.Add(new StoredFileRecord { Id = "f1", FileName = "inv-1002.pdf", ContentType = "application/pdf", Data = bytes });
        // The second file has no extension; it must still be saved under its stored name.
        Invoice(server, "INV-1002").Files.Add(new StoredFileRecord { Id = "f2", FileName = "inv-1002-scan", ContentType = "application/pdf", Data = bytes });
        var dataDir = Phone.NewDataDirectory();
        // The second line of INV-1002 (the first is rejected), then the one line of INV-1003.
        var output = Phone.Run(dataDir, server.InstanceFetchUrl,
            "tap 4", "type 2 ACHIEVO", "tap 3", "type 2 vikram", "type 4 Vikram@1234", "tap 6",
            "tap 4", "tap 14", "tap 18", "tap 5", "tap 13", "tap 10", "tap 14", "type 12 Wrong product", "tap 14");

        Assert.Contains("Success: File(s) downloaded!", output);
        // Downloads land under storage/Download in the data directory, using the stored file
        // names.
        Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(dataDir, "storage", "Download", "inv-1002.pdf")));
        Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(dataDir, "storage", "Download", "inv-1002-scan")));
        Assert.Contains("Toast: Invoice Approved successfully!", output);
        Assert.Contains("Toast: Please fill in Reject Reason.", output);
        Assert.Contains("Toast: Invoice Rejected successfully!", output);
        var lines = Invoice(server, "INV-1002").Lines;
        Assert.Equal("Rejected", lines[0].Status);
        // The approved line receives 12 points; the rejected first line stays Rejected.
        Assert.Equal(("Approved", 12), (lines[1].Status, lines[1].PointsAwarded));
        var rejected = Invoice(server, "INV-1003").Lines[0];
        Assert.Equal(("Rejected", "Wrong product"), (rejected.Status, rejected.RejectReason));
    }

    [Fact]
    public async Task ClaimSubmittedOfflineIsSentThenItsFileWhenTheConnectionReturns()
    {
        await using var server = await BackendServer.StartAsync();
        var dataDir = Phone.NewDataDirectory();
        // Signs in under the organisation code that allows offline submission, submits while
        // offline, then reconnects and waits for the sync.
        var output = Phone.Run(dataDir, server.InstanceFetchUrl,
            new[] { "tap 4", "type 2 acvo2", "tap 3", "type 2 kiran", "type 4 Kiran@1234", "tap 6", "tap 27", "tap 9", "tap 2", "tap 2", "offline" }
            .Concat(new[] { "tap 2", "2", InvoiceFile(dataDir), "type 6 INV-7002", "type 14 3", "type 15 900", "type 18 North", "tap 18", "tap 25" })
            .Concat(new[] { "online", "wait 500" }).ToArray());

        Assert.Contains("Toast: Offline Invoice Data Sync Started..!", output);
        Assert.Contains("Toast: Offline Invoice Data Sync Ended..!", output);
        Assert.Equal(3, Invoice(server, "INV-7002").Lines.Single().Quantity);
        // The first sync sends the claim data only; the file stays queued.
        Assert.Empty(Invoice(server, "INV-7002").Files);

        // The file of the queued claim goes on the next return of the connection.
        output = Phone.Run(dataDir, server.InstanceFetchUrl, "offline", "online", "wait 500");

        Assert.Contains("Toast: File Upload Success", output);
        // On the second reconnection the queued file is uploaded and attached to the invoice.
        Assert.Equal("invoice.jpg", Assert.Single(Invoice(server, "INV-7002").Files).FileName);
    }

    [Fact]
    public async Task OfflineSubmitIsRefusedForAnotherOrganisationCode()
    {
        await using var server = await BackendServer.StartAsync();
        var dataDir = Phone.NewDataDirectory();
        // The same offline submission from the default sign-in, whose organisation code differs.
        var output = Phone.Run(dataDir, server.InstanceFetchUrl, Phone.SignIn
            .Concat(new[] { "tap 27", "tap 9", "tap 2", "tap 2", "offline", "tap 2", "2", InvoiceFile(dataDir), "type 6 INV-7003", "type 14 3", "type 15 900", "type 18 North", "tap 18", "tap 25" }).ToArray());

        Assert.Contains("Toast: You are offline. Offline submission is only available for the organisation code acvo2", output);
        // The refused claim never reaches the store.
        Assert.DoesNotContain(server.Store.Data.Invoices, i => i.InvoiceNumber == "INV-7003");
    }
}
