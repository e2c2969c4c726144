using Microsoft.Maui.Controls;

namespace ALNERIO.Achievo.Views;

/// <summary>
/// The named controls of the page and the loaders of its list templates. InitializeComponent
/// (PointsStatement.xaml.sg.cs) builds and assigns every control and creates the loaders under
/// these names. Each LoadDataTemplate call builds a new cell: a group header shows one day and
/// its count (pointList.dateTime, pointList.CountByDate), an item one statement entry.
/// </summary>
public partial class PointsStatement
{
    private StackLayout titlebar;
    private Image btnBack;
    private Label HeaderText;
    private Label EarnedTabTextActive;
    private TapGestureRecognizer EarnedTabClickedActive;
    private Label EarnedTabInactive;
    private TapGestureRecognizer EarnedTabClicked;
    private BoxView EarnedTabBoxView;
    private Label RedeemedTabTextActive;
    private TapGestureRecognizer RedeemedTabClickedActive;
    private Label RedeemedTabTextInactive;
    private TapGestureRecognizer RedeemedTabClicked;
    private BoxView RedeemedTabBoxView;
    private Grid EarnedTabView;
    private Label NoRecordLabelForEarned;
    private ListView pointsEarnedListView;
    private Grid RedeemedTabView;
    private Label NoRecordLabelForRedeemed;
    private ListView pointsRedeemedListView;

    /// <summary>
    /// What the generated InitializeComponent hands each list template: the name scopes, the
    /// parents and the page.
    /// </summary>
    private abstract class TemplateLoader
    {
        /// <summary>The page's name scope, handed to the template for each nesting level.</summary>
        internal global::Microsoft.Maui.Controls.Internals.NameScope
            _scope0, _scope1, _scope2, _scope3, _scope4, _scope5, _scope6, _scope7, _scope8, _scope9,
            _scope10, _scope11, _scope12, _scope13, _scope14, _scope15, _scope16, _scope17, _scope18,
            _scope19, _scope20, _scope21, _scope22, _scope23, _scope24, _scope25, _scope26, _scope27,
            _scope28, _scope29, _scope30, _scope31, _scope32, _scope33, _scope34, _scope35, _scope36,
            _scope37, _scope38, _scope39, _scope40, _scope41, _scope42, _scope43, _scope44, _scope45,
            _scope46, _scope47, _scope48, _scope49, _scope50, _scope51, _scope52, _scope53, _scope54,
            _scope55, _scope56, _scope57, _scope58, _scope59, _scope60, _scope61, _scope62, _scope63,
            _scope64, _scope65, _scope66, _scope67, _scope68, _scope69, _scope70, _scope71, _scope72,
            _scope73, _scope74, _scope75, _scope76, _scope77, _scope78, _scope79, _scope80, _scope81,
            _scope82, _scope83, _scope84, _scope85, _scope86, _scope87, _scope88, _scope89, _scope90,
            _scope91, _scope92, _scope93, _scope94, _scope95, _scope96, _scope97, _scope98, _scope99,
            _scope100, _scope101, _scope102, _scope103, _scope104, _scope105, _scope106, _scope107,
            _scope108, _scope109, _scope110, _scope111, _scope112, _scope113, _scope114, _scope115,
            _scope116, _scope117, _scope118, _scope119, _scope120, _scope121, _scope122, _scope123,
            _scope124, _scope125, _scope126, _scope127, _scope128, _scope129, _scope130, _scope131,
            _scope132, _scope133, _scope134, _scope135, _scope136, _scope137, _scope138, _scope139,
            _scope140, _scope141, _scope142, _scope143, _scope144, _scope145, _scope146, _scope147,
            _scope148, _scope149, _scope150, _scope151, _scope152, _scope153, _scope154, _scope155,
            _scope156, _scope157, _scope158, _scope159, _scope160, _scope161, _scope162, _scope163,
            _scope164, _scope165, _scope166, _scope167, _scope168, _scope169, _scope170, _scope171,
            _scope172, _scope173, _scope174, _scope175, _scope176, _scope177, _scope178, _scope179,
            _scope180, _scope181, _scope182, _scope183, _scope184, _scope185, _scope186, _scope187,
            _scope188, _scope189, _scope190, _scope191, _scope192, _scope193, _scope194, _scope195,
            _scope196, _scope197, _scope198, _scope199, _scope200, _scope201, _scope202, _scope203,
            _scope204, _scope205, _scope206, _scope207, _scope208, _scope209, _scope210, _scope211,
            _scope212, _scope213, _scope214, _scope215, _scope216, _scope217, _scope218, _scope219,
            _scope220, _scope221, _scope222, _scope223, _scope224, _scope225, _scope226, _scope227,
            _scope228, _scope229, _scope230, _scope231, _scope232, _scope233, _scope234, _scope235,
            _scope236, _scope237, _scope238, _scope239, _scope240, _scope241, _scope242, _scope243,
            _scope244, _scope245, _scope246, _scope247, _scope248, _scope249, _scope250, _scope251,
            _scope252, _scope253, _scope254, _scope255, _scope256, _scope257, _scope258, _scope259,
            _scope260;
        /// <summary>The template, the list and the layouts around it, innermost first, ending with the page.</summary>
        internal object[] parentValues;
        internal PointsStatement root;

    }

    /// <summary>
    /// Group header of the earned list.
    /// </summary>
    private sealed class mt : TemplateLoader
    {
        internal object LoadDataTemplate()
        {
            return root.CreateCountByDateCell();
        }
    }

    /// <summary>
    /// Item of the earned list.
    /// </summary>
    private sealed class mu : TemplateLoader
    {
        internal object LoadDataTemplate()
        {
            return CreateStatementCell();
        }
    }

    /// <summary>
    /// Group header of the redeemed list.
    /// </summary>
    private sealed class mv : TemplateLoader
    {
        internal object LoadDataTemplate()
        {
            return root.CreateCountByDateCell();
        }
    }

    /// <summary>
    /// Item of the redeemed list.
    /// </summary>
    private sealed class mw : TemplateLoader
    {
        internal object LoadDataTemplate()
        {
            return CreateStatementCell();
        }
    }
}
