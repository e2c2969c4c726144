/*
 * Page that binds to itself and lists four fixed membership tiers. For a sample user it fills in
 * each tier's points-to-retain message and flags the tier the user belongs to. The constructor has
 * to build Members before calling AssignMembershipTier, which reads that list.
 */
using System.Collections.ObjectModel;

namespace ALNERIO.Achievo;

public partial class MembershipTierView : ContentPage
{
    private ObservableCollection<MembershipTier> _members;

    public ObservableCollection<MembershipTier> Members
    {
        get { return _members; }
        set
        {
            _members = value;
            // Needed because BindingContext is set before Members is first assigned; without it
            // the binding would keep the earlier null value.
            OnPropertyChanged(nameof(Members));
        }
    }

    public MembershipTierView()
    {
        InitializeComponent();

        BindingContext = this;

        Members = new ObservableCollection<MembershipTier>
        {
            new MembershipTier { Tier = "Bronze", Benefits = "Earn 0.5x Points", Benefits1 = "Fermentum odio eu feugiat pretium nibh", Benefits2 = "Feugiat pretium nibh ipsum consequat" },
            new MembershipTier { Tier = "Silver", Benefits = "Earn 1x Points", Benefits1 = "Ac turpis egestas integer eget", Benefits2 = "Velit euismod in pellentesque massa" },
            new MembershipTier { Tier = "Gold", Benefits = "Earn 2x Points", Benefits1 = "Nisl nunc mi ipsum faucibus", Benefits2 = "Id semper risus in hendrerit gravida" },
            new MembershipTier { Tier = "Platinum", Benefits = "Earn 4x Points", Benefits1 = "Purus non enim praesent elementum", Benefits2 = "Tortor id aliquet lectus proin" }
        };

        // With 32 points, Bronze, Silver and Gold each get "0 points away" and Platinum gets 18
        // (50 − 32); 32 is not below 30, so the user is placed in Platinum.
        User user = new User { Name = "Sam Sample", Points = 32 };
        AssignMembershipTier(user);
    }

    public void AssignMembershipTier(User user)
    {
        foreach (var member in Members)
        {
            // The thresholds are 10, 20, 30 and 40 points. A tier whose threshold is met gets a
            // zero message, and continue stops it from reaching the line below.
            if (member.Tier == "Bronze" && user.Points >= 10)
            {
                member.Points = $"You are 0 points away to retain";
                continue;
            }
            if (member.Tier == "Silver" && user.Points >= 20)
            {
                member.Points = $"You are 0 points away to retain";
                continue;
            }
            if (member.Tier == "Gold" && user.Points >= 30)
            {
                member.Points = $"You are 0 points away to retain";
                continue;
            }
            if (member.Tier == "Platinum" && user.Points >= 40)
            {
                member.Points = $"You are 0 points away to retain";
                continue;
            }
            // Every unmet tier uses the same fixed 50 minus the points. For example, with 5 points
            // all four tiers read 45.
            member.Points = $"You are {50 - user.Points} points away to retain";
        }

        // Placement uses upper bounds: below 10 is Bronze, 10–19 Silver, 20–29 Gold, and 30 or
        // more Platinum. First throws if no tier with that exact name is in Members.
        if (user.Points < 10)
        {
            user.MembershipTier = Members.First(m => m.Tier == "Bronze");
        }
        else if (user.Points < 20)
        {
            user.MembershipTier = Members.First(m => m.Tier == "Silver");
        }
        else if (user.Points < 30)
        {
            user.MembershipTier = Members.First(m => m.Tier == "Gold");
        }
        else
        {
            user.MembershipTier = Members.First(m => m.Tier == "Platinum");
        }

        // This is the same instance that is held in Members, so the flag is set on the listed
        // item.
        user.MembershipTier.IsUserHere = true;
    }

    public class User
    {
        public string Name { get; set; }
        public int Points { get; set; }
        public MembershipTier MembershipTier { get; set; }
    }

    /// <summary>
    /// Tier is compared as an exact string in AssignMembershipTier. Points holds display text, not
    /// a number.
    /// </summary>
    public class MembershipTier
    {
        public string Tier { get; set; }
        public string Benefits { get; set; }
        public string Benefits1 { get; set; }
        public string Benefits2 { get; set; }
        public string Points { get; set; }
        public bool IsUserHere { get; set; }
    }
}
