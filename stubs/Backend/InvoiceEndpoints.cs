// Stand-in for the programme's server (stubs/Backend): claim configurations and their products, and
// invoice claims: submit (with extra fields and product lines), upload and download invoice files,
// history with filters and a yearly chart, resubmission, challenge, and the approver's list and
// decisions. An approved line earns its product's points for the claimant.
using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Achievo.Backend;

/// <summary>
/// Maps the invoice-claim routes onto handlers that read and change store.Data, each run inside
/// store.Authed; where a route needs a JSON body, a form or an upload, it is read asynchronously
/// before Authed is called. Submit creates an invoice whose lines start as Submitted. Decide lets
/// an approver move open lines (Submitted, Challenged or Resubmitted) on another user's claim to
/// Approved or Rejected, awarding points through store.AwardInvoiceLine for approved lines that
/// have none yet, and lets the claimant move Rejected lines to Challenged. Resubmit turns the
/// claimant's Rejected or Challenged lines into Resubmitted. The history and approval lists flatten
/// invoices into one row per line, filter them by query parameters in Matches, and then sort and
/// page them in Page. Uploaded files are kept on the invoice after checks against the
/// configuration's file count, type and size limits.
/// </summary>
public static class InvoiceEndpoints
{
    private static readonly string[] DataTypes = { "Text", "Date", "integer", "decimal", "email" };

    public static void Map(WebApplication app, Store store)
    {
        // ---------------------------------------------------------------- configurations, products

        app.MapGet("/api/claim-configurations/{id}", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var config = store.ClaimConfig(id);
            return config == null ? Api.NotFound($"No claim configuration has the id '{id}'.") : Api.Json(ConfigJson(store, config, user));
        }));

        app.MapGet("/api/claim-configurations/{id}/eligible-organisations", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var config = store.ClaimConfig(id);
            if (config == null)
            {
                return Api.NotFound($"No claim configuration has the id '{id}'.");
            }
            return Api.Json(EligibleOrganisations(store, config)
                .Select(o => new { organisationCode = o.Code, organisationName = o.Name }));
        }));

        app.MapGet("/api/claim-configurations/{id}/invoice-fields", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var config = store.ClaimConfig(id);
            if (config == null)
            {
                return Api.NotFound($"No claim configuration has the id '{id}'.");
            }
            return Api.Json(new
            {
                headerFields = config.HeaderFields.OrderBy(f => f.SortOrder).Select(FieldJson),
                lineItemFields = config.LineItemFields.OrderBy(f => f.SortOrder).Select(FieldJson),
            });
        }));

        app.MapGet("/api/product-masters/{productMasterId}/products", (HttpContext ctx, string productMasterId) => store.Authed(ctx, user =>
            Api.Json(ProductsOf(store, productMasterId).Select(ProductJson))));

        app.MapGet("/api/product-masters/{productMasterId}/attribute-headers", (HttpContext ctx, string productMasterId) => store.Authed(ctx, user =>
            Api.Json(ProductsOf(store, productMasterId).SelectMany(p => p.Attributes.Keys)
                .Distinct(StringComparer.OrdinalIgnoreCase).Take(6))));

        app.MapPost("/api/products/search-by-attributes", async (HttpContext ctx) =>
        {
            var body = await Api.JsonBodyAsync(ctx);
            return store.Authed(ctx, user => SearchByAttributes(store, body));
        });

        app.MapGet("/api/products/descriptions", (HttpContext ctx) => store.Authed(ctx, user => Api.Json(new
        {
            ProductDetails = store.Data.Products.Where(p => p.Online)
                .Select(p => new { productId = p.Id, productDescription = p.Name }),
        })));

        // ---------------------------------------------------------------- invoices

        app.MapPost("/api/invoice-claims", async (HttpContext ctx) =>
        {
            var body = await Api.JsonBodyAsync(ctx);
            return store.Authed(ctx, user => Submit(store, user, body));
        });

        app.MapPut("/api/invoice-claims", async (HttpContext ctx) =>
        {
            var body = await Api.JsonBodyAsync(ctx);
            return store.Authed(ctx, user => Resubmit(store, user, body));
        });

        app.MapGet("/api/invoice-claims/history", (HttpContext ctx) => store.Authed(ctx, user =>
        {
            var lines = Lines(store)
                .Where(x => x.Invoice.UserId == user.Id)
                .Where(x => Matches(store, ctx, x, Api.Query(ctx, "claimConfigurationId")));
            return Api.Json(Page(ctx, store, lines));
        }));

        app.MapGet("/api/invoice-claims/approvals", (HttpContext ctx) => store.Authed(ctx, user =>
        {
            if (!user.Has("approver"))
            {
                return Api.Forbidden("Only approvers can see claims waiting for approval.");
            }
            string sellingUser = Api.Query(ctx, "sellingUser");
            string organisation = Api.Query(ctx, "organisation");
            var lines = Lines(store)
                .Where(x => x.Invoice.UserId != user.Id)
                .Where(x => Matches(store, ctx, x, Api.Query(ctx, "claimConfigurationId")))
                .Where(x => sellingUser == null || Contains(store.UserById(x.Invoice.UserId)?.Username, sellingUser)
                    || Contains(store.UserById(x.Invoice.UserId)?.FullName, sellingUser))
                .Where(x => organisation == null || Contains(store.Organisation(x.Invoice.OrganisationCode)?.Name, organisation)
                    || string.Equals(x.Invoice.OrganisationCode, organisation, StringComparison.OrdinalIgnoreCase));
            return Api.Json(Page(ctx, store, lines));
        }));

        app.MapPut("/api/invoice-claims/approvals", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user => Decide(store, user, form));
        });

        app.MapGet("/api/invoice-claims/{id}", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var invoice = Invoice(store, id);
            if (invoice == null || invoice.UserId != user.Id)
            {
                return Api.NotFound($"You have no invoice claim with the id '{id}'.");
            }
            return Api.Json(ResubmissionJson(store, invoice));
        }));

        app.MapGet("/api/invoice-claims/{id}/files", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var invoice = Invoice(store, id);
            if (invoice == null || (invoice.UserId != user.Id && !user.Has("approver")))
            {
                return Api.NotFound($"No invoice claim with the id '{id}' is open to you.");
            }
            return Api.Json(invoice.Files.Select(f => FileJson(store, invoice, f)));
        }));

        app.MapPost("/api/invoice-claims/{id}/files", async (HttpContext ctx, string id) =>
        {
            var upload = await Upload.ReadAsync(ctx);
            return store.Authed(ctx, user => AddFiles(store, user, id, upload, replace: false));
        });

        app.MapPost("/api/invoice-claims/{id}/files/replace", async (HttpContext ctx, string id) =>
        {
            var upload = await Upload.ReadAsync(ctx);
            return store.Authed(ctx, user => AddFiles(store, user, id, upload, replace: true));
        });

        // DownloadInvoiceFile: the bytes of one file named by an entry of the file list.
        app.MapPost("/api/invoice-claims/{id}/files/download", async (HttpContext ctx, string id) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user => Download(store, user, id, form));
        });

        app.MapGet("/api/charts/invoice-claims/{year}", (HttpContext ctx, int year) => store.Authed(ctx, user =>
        {
            var mine = Lines(store).Where(x => x.Invoice.UserId == user.Id && x.Invoice.ClaimedUtc.Year == year).ToList();
            return Api.Json(Enumerable.Range(1, 12).Select(m =>
            {
                var month = mine.Where(x => x.Invoice.ClaimedUtc.Month == m).ToList();
                var approved = month.Where(x => x.Line.Status == "Approved").ToList();
                return new
                {
                    month = Api.MonthNames[m - 1],
                    year = year.ToString(CultureInfo.InvariantCulture),
                    valueClaimed = month.Sum(x => x.Line.Value),
                    valueApproved = approved.Sum(x => x.Line.Value),
                    quantityClaimed = month.Sum(x => x.Line.Quantity),
                    quantityApproved = approved.Sum(x => x.Line.Quantity),
                };
            }));
        }));
    }

    /// <summary>DownloadFile: the bytes of one invoice file, named by the entry GetFileInfo listed.</summary>
    public static IResult Download(Store store, UserRecord user, string invoiceId, Dictionary<string, string> form)
    {
        var invoice = Invoice(store, invoiceId);
        if (invoice == null || (invoice.UserId != user.Id && !user.Has("approver")))
        {
            return Api.NotFound($"No invoice claim with the id '{invoiceId}' is open to you.");
        }
        string location = form.Get("fileLocation");
        string name = form.Get("fileName");
        var file = invoice.Files.FirstOrDefault(f => f.Id == location)
            ?? invoice.Files.FirstOrDefault(f => string.Equals(f.FileName, name, StringComparison.OrdinalIgnoreCase));
        if (file == null)
        {
            return Api.NotFound("The invoice has no such file.");
        }
        return Results.File(file.Data, file.ContentType, file.FileName);
    }

    // ---------------------------------------------------------------- shapes

    public static object ConfigJson(Store store, ClaimConfigRecord c, UserRecord user) => new
    {
        id = c.Id,
        name = c.Name,
        productMasterId = c.ProductMasterId,
        resolvingAudienceId = c.ResolvingAudienceId,
        displayToAudienceId = c.DisplayToAudienceId,
        cliamRequiresInvoiceUpload = c.ClaimRequiresInvoiceUpload,
        disableInvoiceUpload = !c.ClaimRequiresInvoiceUpload,
        maxNoOfFiles = c.MaxNoOfFiles,
        fileTypes = c.FileTypes,
        maxFileSize = c.MaxFileSize,
        fileSizeMetrics = c.FileSizeMetrics,
        isQuantityEnabled = c.IsQuantityEnabled,
        isValueEnabled = c.IsValueEnabled,
        daysAllowedToClaimSale = c.DaysAllowedToClaimSale,
        daysAllowedToChallengeClaim = c.DaysAllowedToChallengeClaim,
        daysAllowedToResolveClaim = c.DaysAllowedToResolveClaim,
        approveClaims = c.ApproveClaims,
        daysAllowedToApproveClaim = c.DaysAllowedToResolveClaim,
        instructions = c.Instructions
            .Where(i => string.IsNullOrEmpty(i.Culture) || string.Equals(i.Culture, user.Culture, StringComparison.OrdinalIgnoreCase)
                || !c.Instructions.Any(x => string.Equals(x.Culture, user.Culture, StringComparison.OrdinalIgnoreCase)))
            .Select(i => new { id = i.Id, culture = i.Culture, instruction = i.Instruction, title = i.Title }),
        includedColumns = c.IncludedColumns,
        includedSKUColumns = (string)null,
        EnvironmentID = store.Data.Instance.EnvironmentKey,
    };

    private static object FieldJson(FieldRecord f) => new
    {
        id = f.Id,
        source = f.Source,
        destination = f.Destination,
        dataType = DataTypeJson(f.DataType),
        required = f.Required,
        isKey = f.IsKey,
        sortOrder = f.SortOrder,
        valueAsString = (string)null,
    };

    private static object DataTypeJson(string name)
    {
        int index = Array.FindIndex(DataTypes, d => string.Equals(d, name, StringComparison.OrdinalIgnoreCase));
        string canonical = index >= 0 ? DataTypes[index] : name ?? "Text";
        return new { index = Math.Max(0, index), displayName = canonical, name = canonical };
    }

    public static object ProductJson(ProductRecord p) => new
    {
        id = p.Id,
        externalIdentifier = p.ExternalIdentifier,
        productName = p.Name,
        name = p.Name,
        productMasterId = p.ProductMasterId,
        online = p.Online,
        attributes = p.Attributes.Select(a => new
        {
            name = a.Key,
            valueAsString = a.Value,
            valueAsDecimal = double.TryParse(a.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : (double?)null,
            valueAsDate = (DateTime?)null,
        }),
    };

    private static IEnumerable<ProductRecord> ProductsOf(Store store, string productMasterId) =>
        store.Data.Products.Where(p => p.Online && string.Equals(p.ProductMasterId, productMasterId, StringComparison.OrdinalIgnoreCase));

    private static IEnumerable<OrganisationRecord> EligibleOrganisations(Store store, ClaimConfigRecord config) =>
        config.EligibleOrganisations.Count == 0
            ? store.Data.Organisations
            : config.EligibleOrganisations.Select(store.Organisation).Where(o => o != null);

    private static IResult SearchByAttributes(Store store, JToken body)
    {
        if (body == null)
        {
            return Api.Invalid("The search is missing.");
        }
        var wanted = new List<(string Name, string Value)>();
        if (body.Node("productConfig") is JArray pairs)
        {
            wanted.AddRange(pairs.Select(p => (p.Str("name"), p.Str("value"))));
        }
        switch (body.Node("attributes"))
        {
            case JObject obj:
                wanted.AddRange(obj.Properties().Select(p => (p.Name, p.Value.ToString())));
                break;
            case JArray list:
                wanted.AddRange(list.Select(p => (p.Str("name"), p.Str("value", "valueAsString"))));
                break;
        }
        wanted = wanted.Where(w => !string.IsNullOrWhiteSpace(w.Name) && !string.IsNullOrWhiteSpace(w.Value)).ToList();
        string master = body.Str("productMasterId");
        if (string.IsNullOrEmpty(master))
        {
            master = store.ClaimConfig(body.Str("claimConfigurationId"))?.ProductMasterId;
        }
        var found = store.Data.Products
            .Where(p => p.Online && (string.IsNullOrEmpty(master) || string.Equals(p.ProductMasterId, master, StringComparison.OrdinalIgnoreCase)))
            .Where(p => wanted.All(w => p.Attributes.Any(a => string.Equals(a.Key, w.Name.Trim(), StringComparison.OrdinalIgnoreCase)
                && a.Value.Contains(w.Value.Trim(), StringComparison.OrdinalIgnoreCase))));
        return Api.Json(found.Select(p => new { productId = p.Id, externalIdentifier = p.ExternalIdentifier, attributes = p.Attributes }));
    }

    // ---------------------------------------------------------------- submission

    private sealed record LineInput(string LineItemId, ProductRecord Product, string ProductName, int Quantity, double Value, string AttributeJson, List<AttributeRecord> Attributes);

    private static IResult Submit(Store store, UserRecord user, JToken body)
    {
        if (body == null)
        {
            return Api.Invalid("The claim is missing.");
        }
        var config = store.ClaimConfig(body.Str("claimConfigurationId"));
        if (config == null || !config.IsInvoice)
        {
            return Api.Invalid("The claim configuration is not an invoice claim.");
        }
        string number = body.Str("invoiceNumber")?.Trim();
        if (string.IsNullOrEmpty(number))
        {
            return Api.Invalid("The invoice number is required.");
        }
        if (store.Data.Invoices.Any(i => i.UserId == user.Id && i.ClaimConfigurationId == config.Id
                && string.Equals(i.InvoiceNumber, number, StringComparison.OrdinalIgnoreCase)))
        {
            return Api.Invalid($"Invoice {number} has already been claimed.", "invoiceClaimPage.Unique");
        }
        var problem = ReadHeader(store, config, body, out var date, out var attributes, out var organisationCode);
        var lineProblem = ReadLines(store, config, body, out var lines);
        problem ??= lineProblem;
        if (problem != null)
        {
            return Api.Invalid(problem);
        }
        var invoice = new InvoiceRecord
        {
            Id = Guid.NewGuid().ToString(),
            UserId = user.Id,
            ClaimConfigurationId = config.Id,
            InvoiceNumber = number,
            DateOfSale = date,
            ClaimedUtc = store.Now,
            OrganisationCode = organisationCode ?? user.OrganisationCode,
            Attributes = attributes,
        };
        foreach (var line in lines)
        {
            invoice.Lines.Add(new InvoiceLineRecord
            {
                LineItemId = Guid.NewGuid().ToString(),
                ProductId = line.Product.Id,
                ProductName = line.Product.Name,
                Quantity = line.Quantity,
                Value = line.Value,
                AttributeJson = line.AttributeJson,
                AdditionalAttributes = line.Attributes,
                Status = "Submitted",
            });
        }
        store.Data.Invoices.Add(invoice);
        int pending = invoice.Lines.Sum(l => store.LinePoints(invoice, l));
        store.Notify(user.Id, "Invoice claim received",
            $"Invoice {number} ({invoice.Lines.Count} line(s)) was submitted for approval. It can earn {pending} points.");
        return Api.Json(new { InvoiceID = invoice.Id, invoiceNumber = number, status = "Submitted", pendingPoints = pending });
    }

    private static IResult Resubmit(Store store, UserRecord user, JToken body)
    {
        if (body == null)
        {
            return Api.Invalid("The claim is missing.");
        }
        var invoice = Invoice(store, body.Str("id"));
        if (invoice == null || invoice.UserId != user.Id)
        {
            return Api.NotFound("You have no such invoice claim.");
        }
        if (!invoice.Lines.Any(l => l.Status is "Rejected" or "Challenged"))
        {
            return Api.Invalid("Only a claim with a rejected line can be resubmitted.");
        }
        var config = store.ClaimConfig(invoice.ClaimConfigurationId);
        string number = body.Str("invoiceNumber")?.Trim();
        if (string.IsNullOrEmpty(number))
        {
            number = invoice.InvoiceNumber;
        }
        if (store.Data.Invoices.Any(i => i != invoice && i.UserId == user.Id && i.ClaimConfigurationId == invoice.ClaimConfigurationId
                && string.Equals(i.InvoiceNumber, number, StringComparison.OrdinalIgnoreCase)))
        {
            return Api.Invalid($"Invoice {number} has already been claimed.", "invoiceClaimPage.Unique");
        }
        var problem = ReadHeader(store, config, body, out var date, out var attributes, out var organisationCode);
        var lineProblem = ReadLines(store, config, body, out var lines);
        problem ??= lineProblem;
        if (problem != null)
        {
            return Api.Invalid(problem);
        }
        invoice.InvoiceNumber = number;
        invoice.DateOfSale = date;
        invoice.Attributes = attributes;
        invoice.OrganisationCode = organisationCode ?? invoice.OrganisationCode;
        int changed = 0;
        var matched = new HashSet<InvoiceLineRecord>();
        foreach (var input in lines)
        {
            // The app sends the id of the line being resubmitted on every line of the claim: an
            // untaken line is matched by that id and the product, then by the product, then by the id.
            var line = invoice.Lines.FirstOrDefault(l => l.LineItemId == input.LineItemId && l.ProductId == input.Product.Id && !matched.Contains(l))
                ?? invoice.Lines.FirstOrDefault(l => l.ProductId == input.Product.Id && !matched.Contains(l))
                ?? invoice.Lines.FirstOrDefault(l => l.LineItemId == input.LineItemId && !matched.Contains(l));
            if (line != null)
            {
                matched.Add(line);
            }
            if (line == null)
            {
                invoice.Lines.Add(new InvoiceLineRecord
                {
                    LineItemId = Guid.NewGuid().ToString(),
                    ProductId = input.Product.Id,
                    ProductName = input.Product.Name,
                    Quantity = input.Quantity,
                    Value = input.Value,
                    AttributeJson = input.AttributeJson,
                    AdditionalAttributes = input.Attributes,
                    Status = "Submitted",
                });
                changed++;
            }
            else if (line.Status is "Rejected" or "Challenged" or "Submitted" or "Resubmitted")
            {
                line.ProductId = input.Product.Id;
                line.ProductName = input.Product.Name;
                line.Quantity = input.Quantity;
                line.Value = input.Value;
                line.AttributeJson = input.AttributeJson;
                line.AdditionalAttributes = input.Attributes;
                if (line.Status is "Rejected" or "Challenged")
                {
                    line.Status = "Resubmitted";
                    line.ActionDate = store.Now;
                }
                changed++;
            }
        }
        store.Notify(user.Id, "Invoice claim resubmitted", $"Invoice {number} was resubmitted ({changed} line(s)).");
        return Api.Json(new { InvoiceID = invoice.Id, invoiceNumber = number, status = "Resubmitted", lines = changed });
    }

    private static string ReadHeader(Store store, ClaimConfigRecord config, JToken body,
        out DateTime date, out List<AttributeRecord> attributes, out string organisationCode)
    {
        attributes = ReadAttributes(body.Node("attributes"));
        organisationCode = null;
        var parsed = Api.ParseDate(body.Str("dateOfSale"));
        date = parsed ?? default;
        if (parsed == null)
        {
            return "The invoice date is missing or not a date.";
        }
        if (parsed.Value.Date > store.Now.Date.AddDays(1))
        {
            return "The invoice date cannot be in the future.";
        }
        foreach (var field in config.HeaderFields)
        {
            string problem = CheckField(field, attributes, $"{field.Destination} is required.", out string value);
            if (problem != null)
            {
                return problem;
            }
            if (!string.IsNullOrEmpty(value) && (field.Destination ?? "").Contains("organisation", StringComparison.OrdinalIgnoreCase))
            {
                var org = EligibleOrganisations(store, config).FirstOrDefault(o =>
                    string.Equals(o.Name, value, StringComparison.OrdinalIgnoreCase) || string.Equals(o.Code, value, StringComparison.OrdinalIgnoreCase));
                if (org == null)
                {
                    return $"{value} is not an organisation this claim can be made for.";
                }
                organisationCode = org.Code;
            }
        }
        return null;
    }

    private static string ReadLines(Store store, ClaimConfigRecord config, JToken body, out List<LineInput> lines)
    {
        lines = new List<LineInput>();
        if (body.Node("salesLineItems") is not JArray items || items.Count == 0)
        {
            return "Add at least one product.";
        }
        foreach (var item in items)
        {
            var product = store.Product(item.Str("product"));
            if (product == null || !string.Equals(product.ProductMasterId, config.ProductMasterId, StringComparison.OrdinalIgnoreCase))
            {
                return $"The product '{item.Str("product", "productName")}' cannot be claimed here.";
            }
            int quantity = 0;
            string quantityText = item.Str("quantity");
            if (!string.IsNullOrWhiteSpace(quantityText)
                && !int.TryParse(quantityText, NumberStyles.Integer, CultureInfo.InvariantCulture, out quantity)
                && !(double.TryParse(quantityText, NumberStyles.Float, CultureInfo.InvariantCulture, out var q) && (quantity = (int)q) == q))
            {
                return $"The quantity of {product.Name} must be a whole number.";
            }
            if (config.IsQuantityEnabled && quantity <= 0)
            {
                return $"The quantity of {product.Name} must be more than 0.";
            }
            double value = 0;
            string valueText = item.Str("value");
            if (!string.IsNullOrWhiteSpace(valueText) && !double.TryParse(valueText, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return $"The value of {product.Name} must be a number.";
            }
            if (value < 0 || (config.IsValueEnabled && !config.IsQuantityEnabled && value <= 0))
            {
                return $"The value of {product.Name} must be more than 0.";
            }
            var extra = ReadAttributes(item.Node("additionalAttributes"));
            foreach (var field in config.LineItemFields)
            {
                string problem = CheckField(field, extra, $"{field.Destination} of {product.Name} is required.", out _);
                if (problem != null)
                {
                    return problem;
                }
            }
            lines.Add(new LineInput(item.Str("lineItemId"), product, item.Str("productName"), quantity, value, item.Str("attributeJson"), extra));
        }
        return null;
    }

    // The value sent for a configured field (under its source or destination name) and what is
    // wrong with it: missing while required (the given message), or not of the field's type.
    private static string CheckField(FieldRecord field, List<AttributeRecord> attributes, string required, out string value)
    {
        value = attributes.FirstOrDefault(a => string.Equals(a.Name, field.Source, StringComparison.OrdinalIgnoreCase)
            || string.Equals(a.Name, field.Destination, StringComparison.OrdinalIgnoreCase))?.ValueAsString?.Trim();
        if (string.IsNullOrEmpty(value))
        {
            return field.Required ? required : null;
        }
        switch ((field.DataType ?? "Text").ToLowerInvariant())
        {
            case "date" when Api.ParseDate(value) == null:
                return $"{field.Destination} must be a date.";
            case "integer" when !long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _):
                return $"{field.Destination} must be a whole number.";
            case "decimal" when !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _):
                return $"{field.Destination} must be a number.";
            case "email" when !System.Text.RegularExpressions.Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"):
                return $"{field.Destination} must be an e-mail address.";
            default:
                return null;
        }
    }

    private static List<AttributeRecord> ReadAttributes(JToken token)
    {
        var list = new List<AttributeRecord>();
        if (token is JValue { Type: JTokenType.String } text)
        {
            try
            {
                token = JToken.Parse(text.ToString());
            }
            catch (JsonException)
            {
                return list;
            }
        }
        if (token is not JArray array)
        {
            return list;
        }
        foreach (var a in array)
        {
            var dataType = a.Node("dataType");
            list.Add(new AttributeRecord
            {
                Name = a.Str("name"),
                ValueAsString = a.Str("valueAsString", "value"),
                DataType = dataType?.Str("name") ?? "Text",
                DataTypeIndex = int.TryParse(dataType?.Str("index"), out var i) ? i : 0,
                IsKey = Api.IsTrue(a.Str("isKey")),
                SortOrder = int.TryParse(a.Str("sortOrder"), out var s) ? s : 0,
            });
        }
        return list.Where(x => !string.IsNullOrEmpty(x.Name)).ToList();
    }

    // ---------------------------------------------------------------- decisions

    private static IResult Decide(Store store, UserRecord user, Dictionary<string, string> form)
    {
        var invoice = Invoice(store, form.Get("invoiceId"));
        if (invoice == null)
        {
            return Api.NotFound("No such invoice claim.");
        }
        string status = form.Get("status")?.Trim() ?? "";
        string message = form.Get("message")?.Trim();
        string lineId = form.Get("lineItemId")?.Trim();
        var lines = string.IsNullOrEmpty(lineId)
            ? invoice.Lines.ToList()
            : invoice.Lines.Where(l => lineId.Split(',').Any(id => string.Equals(id.Trim(), l.LineItemId, StringComparison.OrdinalIgnoreCase))).ToList();
        if (lines.Count == 0)
        {
            return Api.NotFound("The invoice claim has no such line.");
        }
        var owner = store.UserById(invoice.UserId);
        if (string.Equals(status, "Challenged", StringComparison.OrdinalIgnoreCase))
        {
            if (invoice.UserId != user.Id)
            {
                return Api.Forbidden("Only the claimant can challenge a decision.");
            }
            if (string.IsNullOrEmpty(message))
            {
                return Api.Invalid("Please give a reason for the challenge.");
            }
            lines = lines.Where(l => l.Status == "Rejected").ToList();
            if (lines.Count == 0)
            {
                return Api.Invalid("Only a rejected line can be challenged.");
            }
            foreach (var line in lines)
            {
                line.Status = "Challenged";
                line.Remarks = message;
                line.ActionDate = store.Now;
            }
            foreach (var approver in store.Data.Users.Where(u => u.Has("approver") && u.Id != user.Id))
            {
                store.Notify(approver.Id, "Invoice decision challenged", $"{user.FullName} challenged the decision on invoice {invoice.InvoiceNumber}: {message}");
            }
            return Api.Json(new { success = true, invoiceId = invoice.Id, status = "Challenged", lines = lines.Count });
        }
        bool approve = string.Equals(status, "Approved", StringComparison.OrdinalIgnoreCase);
        if (!approve && !string.Equals(status, "Rejected", StringComparison.OrdinalIgnoreCase))
        {
            return Api.Invalid($"'{status}' is not a decision (Approved, Rejected or Challenged).");
        }
        if (!user.Has("approver"))
        {
            return Api.Forbidden("Only approvers can approve or reject claims.");
        }
        if (invoice.UserId == user.Id)
        {
            return Api.Forbidden("You cannot decide on your own claim.");
        }
        lines = lines.Where(l => l.Status is "Submitted" or "Challenged" or "Resubmitted").ToList();
        if (lines.Count == 0)
        {
            return Api.Invalid("This claim has already been decided.");
        }
        int points = 0;
        foreach (var line in lines)
        {
            line.Status = approve ? "Approved" : "Rejected";
            line.RejectReason = approve ? null : message;
            line.ActionDate = store.Now;
            line.ActionBy = user.Id;
            if (approve && line.PointsAwarded == 0)
            {
                store.AwardInvoiceLine(invoice, line, store.Now);
                points += line.PointsAwarded;
            }
        }
        if (owner != null)
        {
            store.Notify(owner.Id, approve ? "Invoice claim approved" : "Invoice claim rejected",
                approve
                    ? $"{lines.Count} line(s) of invoice {invoice.InvoiceNumber} were approved: {points} points were added."
                    : $"{lines.Count} line(s) of invoice {invoice.InvoiceNumber} were rejected: {message}");
        }
        return Api.Json(new { success = true, invoiceId = invoice.Id, status = approve ? "Approved" : "Rejected", lines = lines.Count, points });
    }

    // ---------------------------------------------------------------- files

    private static IResult AddFiles(Store store, UserRecord user, string invoiceId, Upload upload, bool replace)
    {
        var invoice = Invoice(store, invoiceId);
        if (invoice == null || invoice.UserId != user.Id)
        {
            return Api.NotFound($"You have no invoice claim with the id '{invoiceId}'.");
        }
        var config = store.ClaimConfig(invoice.ClaimConfigurationId);
        int removed = 0;
        if (replace)
        {
            foreach (string deleted in upload.Fields.Where(f => f.Key.StartsWith("deleted_", StringComparison.OrdinalIgnoreCase)).Select(f => f.Value))
            {
                removed += invoice.Files.RemoveAll(f => !string.IsNullOrEmpty(deleted) && string.Equals(f.FileName, deleted, StringComparison.OrdinalIgnoreCase));
            }
        }
        var files = upload.Files.Where(f => f.Data.Length > 0).ToList();
        if (files.Count == 0 && removed == 0)
        {
            return Api.Invalid("No file was sent.");
        }
        if (config != null && config.MaxNoOfFiles > 0 && invoice.Files.Count + files.Count > config.MaxNoOfFiles)
        {
            return Api.Invalid($"A claim can have at most {config.MaxNoOfFiles} files.");
        }
        foreach (var file in files)
        {
            string extension = Path.GetExtension(file.FileName).TrimStart('.').ToLowerInvariant();
            if (config != null && !string.IsNullOrEmpty(config.FileTypes)
                && !config.FileTypes.Split(',').Any(t => string.Equals(t.Trim().TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase)))
            {
                return Api.Invalid($"Files of type '{extension}' are not accepted (allowed: {config.FileTypes}).");
            }
            if (config != null && config.MaxFileSize > 0)
            {
                long limit = config.MaxFileSize * (string.Equals(config.FileSizeMetrics, "mb", StringComparison.OrdinalIgnoreCase) ? 1024L * 1024 : 1024L);
                if (file.Data.Length > limit)
                {
                    return Api.Invalid($"{file.FileName} is larger than {config.MaxFileSize} {config.FileSizeMetrics}.");
                }
            }
        }
        foreach (var file in files)
        {
            invoice.Files.RemoveAll(f => string.Equals(f.FileName, file.FileName, StringComparison.OrdinalIgnoreCase));
            invoice.Files.Add(new StoredFileRecord
            {
                Id = Guid.NewGuid().ToString("N"),
                FileName = file.FileName,
                ContentType = file.ContentType,
                Data = file.Data,
                UploadedUtc = store.Now,
            });
        }
        return Api.Json(new { success = true, invoiceId = invoice.Id, files = invoice.Files.Select(f => f.FileName), removed });
    }

    private static object FileJson(Store store, InvoiceRecord invoice, StoredFileRecord f) => new
    {
        fileName = f.FileName,
        filePath = $"invoices/{invoice.Id}/{f.FileName}",
        fileLocation = f.Id,
        fileType = f.ContentType,
    };

    // ---------------------------------------------------------------- history

    public sealed record LineView(InvoiceRecord Invoice, InvoiceLineRecord Line);

    public static InvoiceRecord Invoice(Store store, string id) =>
        store.Data.Invoices.FirstOrDefault(i => string.Equals(i.Id, id, StringComparison.OrdinalIgnoreCase));

    private static IEnumerable<LineView> Lines(Store store) =>
        store.Data.Invoices.SelectMany(i => i.Lines.Select(l => new LineView(i, l)));

    private static bool Contains(string text, string part) =>
        text != null && text.Contains(part, StringComparison.OrdinalIgnoreCase);

    private static bool Matches(Store store, HttpContext ctx, LineView x, string configId)
    {
        if (!string.IsNullOrEmpty(configId) && !string.Equals(x.Invoice.ClaimConfigurationId, configId, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }
        string status = Api.Query(ctx, "status");
        if (status != null && !status.Split(',').Any(s => string.Equals(s.Trim(), x.Line.Status, StringComparison.OrdinalIgnoreCase)))
        {
            return false;
        }
        string number = Api.Query(ctx, "invoiceNumber");
        if (number != null && !Contains(x.Invoice.InvoiceNumber, number))
        {
            return false;
        }
        string sku = Api.Query(ctx, "sku");
        var product = store.Product(x.Line.ProductId);
        if (sku != null && !sku.Split(',').Any(s => string.Equals(s.Trim(), product?.ExternalIdentifier, StringComparison.OrdinalIgnoreCase)
                || string.Equals(s.Trim(), x.Line.ProductId, StringComparison.OrdinalIgnoreCase)))
        {
            return false;
        }
        return InRange(x.Invoice.ClaimedUtc, Api.Query(ctx, "fromClaimDate"), Api.Query(ctx, "toClaimDate"))
            && InRange(x.Invoice.DateOfSale, Api.Query(ctx, "fromSellingDate"), Api.Query(ctx, "toSellingDate"));
    }

    public static bool InRange(DateTime when, string from, string to)
    {
        var f = Api.ParseDate(from);
        var t = Api.ParseDate(to);
        return (f == null || when >= f.Value.Date) && (t == null || when < t.Value.Date.AddDays(1));
    }

    private static object Page(HttpContext ctx, Store store, IEnumerable<LineView> lines)
    {
        var all = lines.OrderByDescending(x => x.Invoice.ClaimedUtc).ThenBy(x => x.Invoice.InvoiceNumber).ToList();
        IEnumerable<LineView> page = all;
        if (int.TryParse(Api.Query(ctx, "itemsPerPage"), out int size) && size > 0)
        {
            int number = int.TryParse(Api.Query(ctx, "pageNumber"), out int n) && n > 0 ? n : 1;
            page = all.Skip((number - 1) * size).Take(size);
        }
        return new { totalNumberOfItems = all.Count, items = page.Select(x => HistoryJson(store, x)) };
    }

    private static object HistoryJson(Store store, LineView x)
    {
        var owner = store.UserById(x.Invoice.UserId);
        var product = store.Product(x.Line.ProductId);
        string status = x.Line.Status;
        bool open = status is "Submitted" or "Challenged" or "Resubmitted";
        // Only a rejected line can be challenged; the history hides the challenge icon of the others.
        return new
        {
            lineItemID = x.Line.LineItemId,
            invoiceId = x.Invoice.Id,
            userId = x.Invoice.UserId,
            userName = owner?.FullName,
            organisation = store.Organisation(x.Invoice.OrganisationCode)?.Name,
            quantity = x.Line.Quantity,
            value = x.Line.Value,
            valueInCurrency = store.Data.Instance.CurrencySymbol + x.Line.Value.ToString("#,##0.##", CultureInfo.InvariantCulture),
            dateOfSale = x.Invoice.DateOfSale,
            claimedDate = x.Invoice.ClaimedUtc,
            invoiceNumber = x.Invoice.InvoiceNumber,
            sku = product?.ExternalIdentifier ?? x.Line.ProductId,
            productName = product?.Name ?? x.Line.ProductName,
            status,
            rejectReason = x.Line.RejectReason,
            remarks = x.Line.Remarks,
            attributes = JsonConvert.SerializeObject(x.Invoice.Attributes.Select(a => new { a.Name, a.ValueAsString })),
            disableApprove = !open,
            disableReject = !open,
            disableChallenge = status != "Rejected",
            phoneNumber = owner?.Mobile,
            emailId = owner?.Email,
            deviceId = owner?.Devices.LastOrDefault()?.PlayerId,
            culture = owner?.Culture,
            audienceId = (string)null,
            actionDate = x.Line.ActionDate,
            points = x.Line.PointsAwarded > 0 ? x.Line.PointsAwarded : store.LinePoints(x.Invoice, x.Line),
        };
    }

    private static object ResubmissionJson(Store store, InvoiceRecord invoice)
    {
        // A header value comes back under its field's destination, the name the claim form matches
        // its header fields by; line attributes keep their names.
        var config = store.ClaimConfig(invoice.ClaimConfigurationId);
        object Header(AttributeRecord a) => Dto(a, config?.HeaderFields.FirstOrDefault(f =>
            string.Equals(f.Source, a.Name, StringComparison.OrdinalIgnoreCase))?.Destination ?? a.Name);
        static object Dto(AttributeRecord a, string name = null) => new
        {
            name = name ?? a.Name,
            valueAsString = a.ValueAsString,
            dataType = new { displayName = a.DataType, name = a.DataType, index = a.DataTypeIndex },
            sortOrder = a.SortOrder,
            isKey = a.IsKey,
        };
        return new
        {
            id = invoice.Id,
            userId = invoice.UserId,
            claimConfigurationId = invoice.ClaimConfigurationId,
            invoiceNumber = invoice.InvoiceNumber,
            dateOfSale = invoice.DateOfSale,
            attributes = JsonConvert.SerializeObject(invoice.Attributes.Select(Header)),
            attributesDto = invoice.Attributes.Select(Header),
            salesLineItems = invoice.Lines.Select(l => new
            {
                lineItemId = l.LineItemId,
                product = l.ProductId,
                quantity = l.Quantity,
                value = l.Value,
                attributeJson = l.AttributeJson,
                additionalAttributes = JsonConvert.SerializeObject(l.AdditionalAttributes.Select(a => Dto(a))),
                additionalAttributesDto = l.AdditionalAttributes.Select(a => Dto(a)),
                status = l.Status,
            }),
            uploadedFiles = invoice.Files.Select(f => f.FileName),
            disableInvoice = !invoice.Lines.Any(l => l.Status is "Rejected" or "Challenged"),
        };
    }
}

/// <summary>A multipart upload read before the store's lock is taken.</summary>
public sealed class Upload
{
    public sealed record UploadedFile(string FieldName, string FileName, string ContentType, byte[] Data);

    public List<UploadedFile> Files { get; } = new();
    public Dictionary<string, string> Fields { get; } = new(StringComparer.OrdinalIgnoreCase);

    public static async Task<Upload> ReadAsync(HttpContext ctx)
    {
        var upload = new Upload();
        if (!ctx.Request.HasFormContentType)
        {
            return upload;
        }
        var form = await ctx.Request.ReadFormAsync();
        foreach (var field in form)
        {
            upload.Fields[field.Key] = field.Value.ToString();
        }
        foreach (var file in form.Files)
        {
            using var memory = new MemoryStream();
            await file.CopyToAsync(memory);
            string name = Path.GetFileName(string.IsNullOrEmpty(file.FileName) ? file.Name : file.FileName);
            string type = string.IsNullOrEmpty(file.ContentType) || file.ContentType == "application/octet-stream"
                ? ContentTypeOf(name)
                : file.ContentType;
            upload.Files.Add(new UploadedFile(file.Name, name, type, memory.ToArray()));
        }
        return upload;
    }

    public static string ContentTypeOf(string fileName) => Path.GetExtension(fileName ?? "").ToLowerInvariant() switch
    {
        ".jpg" or ".jpeg" => "image/jpeg",
        ".png" => "image/png",
        ".gif" => "image/gif",
        ".pdf" => "application/pdf",
        ".csv" => "text/csv",
        ".txt" => "text/plain",
        _ => "application/octet-stream",
    };
}
