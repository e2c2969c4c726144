// Stands in for the phone's screen: reads the page on top (the window's navigation stack, then the
// Mopups stack) by walking its visual tree, and writes one numbered line per thing a user would see
// or touch. The numbers name the targets of the host's commands. Nothing here knows the app's screens.
using System.Collections;
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Mopups.Services;
using ZXing.Net.Maui.Controls;

namespace Achievo.Host;

/// <summary>A numbered line: the element it shows and, for a list item, its list, item and cell.</summary>
sealed record Target(string Kind, Element Element, Element List = null, object Item = null, int Group = 0, int Index = 0);

sealed class ScreenReader
{
    // Views made from a CollectionView's item template, one per item, kept while the item lives in
    // the same ItemsSource: a new source is drawn afresh, as the platform does.
    static readonly ConditionalWeakTable<Element, Tuple<object, ConditionalWeakTable<object, Element>>> ItemViews = new();

    readonly List<string> lines = new();
    readonly List<Target> targets = new();

    public IReadOnlyList<string> Lines => lines;

    public IReadOnlyList<Target> Targets => targets;

    /// <summary>The page on top: a popup if any, else the current page of the window's navigation.</summary>
    public static Page TopPage(Window window)
    {
        var popups = MopupService.Instance.PopupStack;
        if (popups.Count > 0)
        {
            return popups[^1];
        }

        var modal = window?.Navigation.ModalStack;
        Page page = modal?.Count > 0 ? modal[^1] : window?.Page;
        while (true)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    page = navigation.CurrentPage;
                    continue;
                case TabbedPage tabs:
                    page = tabs.CurrentPage;
                    continue;
                case FlyoutPage flyout:
                    page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                    continue;
                default:
                    return page;
            }
        }
    }

    public static ScreenReader Read(Window window)
    {
        var reader = new ScreenReader();
        var top = TopPage(window);
        if (top == null)
        {
            reader.lines.Add("== (no page)");
            return reader;
        }

        var stack = window.Page is NavigationPage navigation
            ? string.Join(" > ", navigation.Navigation.NavigationStack.Select(Name))
            : Name(window.Page);
        var popups = MopupService.Instance.PopupStack.Select(p => "popup " + Name(p));
        var title = string.IsNullOrEmpty(top.Title) ? "" : $" \"{top.Title}\"";
        reader.lines.Add($"== {Name(top)}{title}  [{string.Join(" + ", popups.Prepend(stack))}]");
        foreach (var item in top.ToolbarItems)
        {
            reader.Add("toolbar", item.Text, item);
        }

        reader.Walk(top, 0, null);
        return reader;
    }

    static string Name(Element element) => element?.GetType().Name ?? "-";

    void Add(string kind, string text, Element element, int depth = 0, Target target = null)
    {
        targets.Add(target ?? new Target(kind, element));
        lines.Add($"{targets.Count,3} {new string(' ', depth * 2)}{kind,-8} {text}".TrimEnd());
    }

    /// <summary>
    /// Writes <paramref name="element"/> and what is inside it. Inside a tap target or a list item
    /// (<paramref name="inside"/> set), labels are part of that line and are not written again, and
    /// the tap target the item itself raises is not written again.
    /// </summary>
    void Walk(Element element, int depth, Element inside)
    {
        if (element is VisualElement { IsVisible: false })
        {
            return;
        }

        if (element is View view && element != inside && HasTap(view) && element is not Button && element is not ImageButton)
        {
            if (inside == null || !IsItemTap(inside, view))
            {
                Add("tap", TextOf(view), view, depth);
            }

            if (element is ItemsView tappedList)
            {
                CollectionItems(tappedList, depth);
                return;
            }

            Children(element, depth, inside ?? element);
            return;
        }

        switch (element)
        {
            case Label label:
                if (inside == null && TextOf(label) is { Length: > 0 } text)
                {
                    Add("label", text, label, depth);
                }

                foreach (var span in label.FormattedText?.Spans.Where(HasTap) ?? Enumerable.Empty<Span>())
                {
                    Add("tap", span.Text, label, depth, new Target("span", label, Item: span));
                }

                return;
            case Button button:
                Add("button", Disabled(button) + (button.Text ?? ImageName(button.ImageSource)), button, depth);
                return;
            case ImageButton button:
                Add("button", Disabled(button) + (ImageName(button.Source) ?? button.AutomationId ?? "(image)"), button, depth);
                return;
            case Entry entry:
                Add(entry.IsPassword ? "password" : "entry", Field(entry.Text, entry.Placeholder), entry, depth);
                return;
            case Editor editor:
                Add("editor", Field(editor.Text, editor.Placeholder), editor, depth);
                return;
            case SearchBar search:
                Add("search", Field(search.Text, search.Placeholder), search, depth);
                return;
            case Picker picker:
                var items = picker.Items.Count > 0 ? picker.Items : picker.ItemsSource?.Cast<object>().Select(i => i?.ToString()).ToList() ?? new List<string>();
                var chosen = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : $"({picker.Title ?? "none"})";
                Add("picker", $"{chosen} [{string.Join(" | ", items)}]", picker, depth);
                return;
            case DatePicker date:
                Add("date", date.Date?.ToString("yyyy-MM-dd") ?? "(none)", date, depth);
                return;
            case TimePicker time:
                Add("time", time.Time?.ToString(@"hh\:mm") ?? "(none)", time, depth);
                return;
            case Switch toggle:
                Add("switch", toggle.IsToggled ? "on" : "off", toggle, depth);
                return;
            case CheckBox check:
                Add("checkbox", check.IsChecked ? "[x]" : "[ ]", check, depth);
                return;
            case RadioButton radio:
                Add("radio", (radio.IsChecked ? "(o) " : "( ) ") + (radio.Content is View content ? TextOf(content) : radio.Content?.ToString()), radio, depth);
                return;
            case ListView list:
                ListItems(list, depth);
                return;
            case ItemsView list:
                CollectionItems(list, depth);
                return;
            case WebView web:
                var source = web.Source switch
                {
                    UrlWebViewSource url => url.Url,
                    HtmlWebViewSource html => "html " + Short(html.Html, 300),
                    _ => "(blank)",
                };
                Add("web", source, web, depth);
                return;
            case CameraBarcodeReaderView camera:
                Add("camera", camera.IsDetecting ? "scanning (scan CODE)" : "paused", camera, depth);
                return;
            case ActivityIndicator busy:
                if (busy.IsRunning)
                {
                    Add("busy", "", busy, depth);
                }

                return;
            case Microcharts.Maui.ChartView { Chart: { } chart }:
                // Drawn, not touched: one unnumbered line with its type and entries.
                lines.Add($"    {new string(' ', depth * 2)}chart    {chart.GetType().Name} "
                    + string.Join(" | ", chart.Entries.Select(e => $"{e.Label} {e.ValueLabel ?? e.Value?.ToString()}".Trim())));
                return;
            case ProgressBar progress:
                Add("progress", $"{progress.Progress:P0}", progress, depth);
                return;
        }

        Children(element, depth, inside);
    }

    void Children(Element element, int depth, Element inside)
    {
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().ToList())
        {
            Walk(child, depth, inside);
        }
    }

    void ListItems(ListView list, int depth)
    {
        var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        if (!list.IsGroupingEnabled)
        {
            Items(list, cells, 0, depth);
            return;
        }

        var groups = ((IReadOnlyList<Cell>)cells).Count;
        for (var g = 0; g < groups; g++)
        {
            var group = cells.GetGroup(g);
            if (group.HeaderContent != null && ItemTap(group.HeaderContent) != null)
            {
                // A header the user can tap (e.g. to check a whole group) is a numbered target.
                Add("group", TextOf(group.HeaderContent), group.HeaderContent, depth, new Target("item", group.HeaderContent));
            }
            else
            {
                lines.Add($"    {new string(' ', depth * 2)}group    {TextOf(group.HeaderContent)}");
            }

            Items(list, group, g, depth);
        }
    }

    void Items(ListView list, ITemplatedItemsList<Cell> cells, int group, int depth)
    {
        var all = (IReadOnlyList<Cell>)cells;
        if (all.Count == 0)
        {
            Add("list", "(empty)", list, depth);
        }

        for (var i = 0; i < all.Count; i++)
        {
            var cell = all[i];
            Add("item", TextOf(cell), cell, depth + 1, new Target("item", cell, list, cell.BindingContext, group, i));
            if (cell is ViewCell { View: { } content })
            {
                Walk(content, depth + 2, content);
            }
        }
    }

    void CollectionItems(ItemsView list, int depth)
    {
        // Every item of the source is listed and given a view here, even one that would sit off
        // screen. MAUI's CollectionView on a phone makes views only for the items near the visible
        // area, so a long list prints items a user would have to scroll to.
        var source = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
        var grouped = list is GroupableItemsView { IsGrouped: true };
        if (source.Count == 0)
        {
            Add("list", list.EmptyView is View empty ? TextOf(empty) : list.EmptyView?.ToString() ?? "(empty)", list, depth);
        }

        for (var g = 0; g < source.Count; g++)
        {
            if (grouped && source[g] is IEnumerable group)
            {
                GroupHeader((GroupableItemsView)list, source[g], depth);
                var index = 0;
                foreach (var item in group)
                {
                    CollectionItem(list, item, g, index++, depth);
                }
            }
            else
            {
                CollectionItem(list, source[g], 0, g, depth);
            }
        }
    }

    void CollectionItem(ItemsView list, object item, int group, int index, int depth)
    {
        var view = ItemView(list, item);
        Add("item", TextOf(view), view, depth + 1, new Target("item", view, list, item, group, index));
        Walk(view, depth + 2, view);
    }

    /// <summary>A group's header, made from the group header template; a tap on its line taps the header.</summary>
    void GroupHeader(GroupableItemsView list, object group, int depth)
    {
        if (list.GroupHeaderTemplate == null)
        {
            lines.Add($"    {new string(' ', depth * 2)}group    {Describe(group)}");
            return;
        }

        var view = ItemView(list, group, list.GroupHeaderTemplate);
        Add("group", TextOf(view), ItemTap(view) ?? view, depth);
        Walk(view, depth + 1, view);
    }

    /// <summary>The view of a CollectionView item (or group header), made from its template as the platform would.</summary>
    static Element ItemView(ItemsView list, object item, DataTemplate template = null)
    {
        if (!ItemViews.TryGetValue(list, out var cache) || !ReferenceEquals(cache.Item1, list.ItemsSource))
        {
            cache = Tuple.Create<object, ConditionalWeakTable<object, Element>>(list.ItemsSource, new());
            ItemViews.AddOrUpdate(list, cache);
        }

        var views = cache.Item2;
        if (item != null && !item.GetType().IsValueType && views.TryGetValue(item, out var known))
        {
            return known;
        }

        template ??= list.ItemTemplate;
        template = template is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : template;
        // When no template yields a View, the item shows as a label with Describe's text. That is
        // its ToString, or its public simple properties when ToString is only the type name.
        // MAUI's CollectionView without an item template shows ToString alone.
        var view = template?.CreateContent() as View ?? new Label { Text = Describe(item) };
        view.BindingContext = item;
        view.Parent = list;
        if (item != null && !item.GetType().IsValueType)
        {
            views.AddOrUpdate(item, view);
        }

        return view;
    }

    /// <summary>The tap target a list item raises: its view, or the first along a single-child chain.</summary>
    public static View ItemTap(Element item)
    {
        var element = item is ViewCell cell ? cell.View : item;
        while (element != null)
        {
            if (element is View view && HasTap(view))
            {
                return view;
            }

            var children = ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().ToList();
            element = children.Count == 1 ? children[0] : null;
        }

        return null;
    }

    static bool IsItemTap(Element inside, View view) => ItemTap(inside) == view;

    public static bool HasTap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    static bool HasTap(Span span) => span.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    /// <summary>The text a user reads in an element: its labels, button texts and field texts, joined.</summary>
    public static string TextOf(Element element)
    {
        var texts = new List<string>();
        var images = new List<string>();
        Collect(element, texts, images);
        var text = string.Join(" | ", texts.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim().ReplaceLineEndings(" ")));
        return Short(text.Length > 0 ? text : string.Join(" ", images.Select(i => $"[{i}]")), 160);
    }

    static void Collect(Element element, List<string> texts, List<string> images)
    {
        switch (element)
        {
            case null:
            case VisualElement { IsVisible: false }:
                return;
            case Label label:
                texts.Add(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);
                return;
            case Button button:
                texts.Add(button.Text);
                return;
            case Entry entry:
                texts.Add(entry.Text);
                return;
            case Image image when ImageName(image.Source) is { } name:
                images.Add(name);
                return;
            case TextCell cell:
                texts.Add(cell.Text);
                texts.Add(cell.Detail);
                return;
            case ViewCell cell:
                Collect(cell.View, texts, images);
                return;
        }

        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
        {
            Collect(child, texts, images);
        }
    }

    static string Field(string text, string placeholder) =>
        $"\"{text}\"" + (string.IsNullOrEmpty(placeholder) ? "" : $" ({placeholder})");

    static string Disabled(VisualElement element) => element.IsEnabled ? "" : "(disabled) ";

    static string ImageName(ImageSource source) => source is FileImageSource file ? file.File : null;

    /// <summary>An item as text: its ToString, or its public properties when ToString is only the type name.</summary>
    static string Describe(object item)
    {
        var text = item?.ToString();
        if (item == null || text != item.GetType().ToString())
        {
            return Short(text, 160);
        }

        var values = item.GetType().GetProperties()
            .Where(p => p.GetIndexParameters().Length == 0 && (p.PropertyType.IsPrimitive || p.PropertyType == typeof(string) || p.PropertyType == typeof(decimal)))
            .Select(p => $"{p.Name}={p.GetValue(item)}");
        return Short(string.Join(", ", values), 160);
    }

    static string Short(string text, int max) =>
        text == null ? "" : text.Length <= max ? text : text[..max] + "…";
}
