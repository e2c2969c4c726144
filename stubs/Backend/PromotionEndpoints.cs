// Stand-in for the programme's server (stubs/Backend): promotions and engagement. Achievement over
// target, leagues, threshold awards and GoalQuest all measure the same thing: the units (or value)
// of the promotion's products credited to a participant within its dates, from approved invoice
// lines and claimed sales. GoalQuest goals are chosen here and kept; the manager view sums them up.
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;

namespace Achievo.Backend;

public static class PromotionEndpoints
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/api/promotions/{id}", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var p = Promotion(store, id);
            if (p == null)
            {
                return Api.NotFound($"No promotion has the id '{id}'.");
            }
            return Api.Json(new
            {
                id = p.Id,
                code = p.Code,
                name = p.Name,
                promotionType = p.Kind,
                promotionTypeName = p.Kind switch { "threshold" => "Threshold Award", "league" => "League", "aot" => "Achievement Over Target", _ => p.Kind },
                participantAudienceId = p.AudienceId,
                reportingAudienceId = p.AudienceId,
                startDate = p.StartDate,
                endDate = p.EndDate,
                attributesJson = AttributesJson(p),
                eligibilityRules = (string)null,
                metrics = new[] { p.MetricsOn },
                currency = store.Data.Instance.Currency,
                currencySpendable = false,
                promotionMetricStatus = store.Now < p.StartDate ? "NotStarted" : store.Now > p.EndDate ? "Completed" : "Running",
                metricsStopAt = p.EndDate,
                currencyRewardable = true,
                enableBanking = false,
                isDraft = false,
                enableCopy = false,
            });
        }));

        app.MapGet("/api/promotions/{id}/thresholds", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var p = Promotion(store, id);
            if (p == null)
            {
                return Api.NotFound($"No promotion has the id '{id}'.");
            }
            return Api.Json(p.Thresholds.OrderBy(t => t.ProductId).ThenBy(t => t.MinQuantity).Select(t => new
            {
                product = store.Product(t.ProductId)?.Name ?? t.ProductId,
                minQuantity = t.MinQuantity,
                maxQuantity = t.MaxQuantity,
                points = t.Points,
            }));
        }));

        app.MapGet("/api/promotions/{id}/achievements", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var p = Promotion(store, id);
            return p == null ? Api.NotFound($"No promotion has the id '{id}'.") : Api.Json(ThresholdAchievements(store, p, user));
        }));

        app.MapGet("/api/threshold-award-pages/{id}", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var page = store.Data.ThresholdPages.FirstOrDefault(t => string.Equals(t.Id, id, StringComparison.OrdinalIgnoreCase));
            if (page == null)
            {
                return Api.NotFound($"No threshold award page has the id '{id}'.");
            }
            return Api.Json(new
            {
                id = page.Id,
                pageName = page.PageName,
                promotionId = page.PromotionId,
                attributeJson = JsonConvert.SerializeObject(new { promotionId = page.PromotionId, showPointsStructure = true }),
                isInMenu = page.IsInMenu,
                names = page.Names.Select(n => new { culture = n.Key, name = n.Value }),
            });
        }));

        app.MapGet("/api/goalquest/{id}/manager", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var quest = GoalQuest(store, id);
            if (quest == null)
            {
                return Api.NotFound($"No GoalQuest has the id '{id}'.");
            }
            return !user.Has("manager") ? Api.Forbidden("Only managers can see the team's GoalQuest.") : Api.Json(ManagerJson(store, quest, user));
        }));

        app.MapGet("/api/goalquest/{id}/manager/report", (HttpContext ctx, string id) => store.Authed(ctx, user =>
        {
            var quest = GoalQuest(store, id);
            if (quest == null)
            {
                return Api.NotFound($"No GoalQuest has the id '{id}'.");
            }
            if (!user.Has("manager"))
            {
                return Api.Forbidden("Only managers can download the team's GoalQuest report.");
            }
            var csv = new StringBuilder("UserId,Username,Name,Organisation,SelectedLevel,Target,Achieved,Achieved goal\n");
            foreach (var row in Team(store, quest, user))
            {
                csv.Append(CultureInfo.InvariantCulture, $"{row.User.Id},{row.User.Username},{row.User.FullName},{store.Organisation(row.User.OrganisationCode)?.Name},{row.Level?.TargetLevel ?? 0},{row.Target},{row.Achieved},{(row.Reached ? "yes" : "no")}\n");
            }
            return Results.File(Encoding.UTF8.GetBytes(csv.ToString()), "text/csv", $"goalquest-{quest.Id}.csv");
        }));

        app.MapPost("/api/goalquest/reward-selection", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user =>
            {
                string rewardId = form.Get("goalQuestPageId");
                int.TryParse(form.Get("targetLevel"), out int level);
                var quest = store.Data.GoalQuests.FirstOrDefault(q => q.Levels.Any(l => string.Equals(l.Id, rewardId, StringComparison.OrdinalIgnoreCase)))
                    ?? GoalQuest(store, rewardId);
                var chosen = quest?.Levels.FirstOrDefault(l => string.Equals(l.Id, rewardId, StringComparison.OrdinalIgnoreCase))
                    ?? quest?.Levels.FirstOrDefault(l => l.TargetLevel == level);
                if (quest == null || chosen == null)
                {
                    return Api.NotFound("No such GoalQuest goal.");
                }
                if (!store.InAudience(quest.AudienceId, user.Id))
                {
                    return Api.Forbidden("This GoalQuest is not open to you.");
                }
                if (store.Now < quest.GoalSelectionStartDate || store.Now >= quest.GoalSelectionEndDate.Date.AddDays(1))
                {
                    return Api.Invalid("Goals can only be chosen during the goal selection period.");
                }
                quest.Selections[user.Id] = chosen.Id;
                return Api.Json(new
                {
                    success = true,
                    goalQuestId = quest.Id,
                    rewardId = chosen.Id,
                    targetLevel = chosen.TargetLevel,
                    target = Target(quest, user.Id, chosen),
                    points = chosen.Points,
                });
            });
        });
    }

    public static PromotionRecord Promotion(Store store, string id) =>
        string.IsNullOrEmpty(id) ? null : store.Data.Promotions.FirstOrDefault(p => string.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase));

    public static GoalQuestRecord GoalQuest(Store store, string id) =>
        string.IsNullOrEmpty(id) ? null : store.Data.GoalQuests.FirstOrDefault(q => string.Equals(q.Id, id, StringComparison.OrdinalIgnoreCase));

    public static string AttributesJson(PromotionRecord p) => JsonConvert.SerializeObject(new
    {
        runPromotionMetricsOn = p.MetricsOn,
        thresholdConfigurationOn = "Product",
        productMasterId = (string)null,
        salesAchievementMethod = new { name = "Individual", displayName = "Individual" },
        enableBillCode = false,
        showMonthlyProgress = "true",
        tiered = p.Targets.Count > 1,
    });

    /// <summary>Achievement over target (hubPageResponse.AOTHubItem) for one participant.</summary>
    public static object AotJson(Store store, PromotionRecord p, UserRecord user)
    {
        double achieved = store.Achieved(user.Id, p.ProductIds, p.StartDate, p.EndDate, p.MetricsOn);
        return new
        {
            Id = p.Id,
            Name = p.Name,
            StartDate = p.StartDate,
            EndDate = p.EndDate,
            Targets = p.Targets.OrderBy(t => t.Level).Select(t => new { Target = t.Target, Reward = t.Reward, Level = t.Level }),
            Achieved = (int)Math.Round(achieved),
            LastUpdated = store.LastCreditDate(user.Id, p.ProductIds, p.StartDate, p.EndDate),
            ShowInfographic = p.ShowInfographic,
            ShowMessages = p.ShowMessages,
            ShowTimeRemaining = p.ShowTimeRemaining,
            ShowLastUpdated = p.ShowLastUpdated,
            Currency = string.Equals(p.MetricsOn, "value", StringComparison.OrdinalIgnoreCase) ? store.Data.Instance.Currency : null,
            Quantity = string.Equals(p.MetricsOn, "value", StringComparison.OrdinalIgnoreCase) ? "Value" : "Quantity",
            unit = p.MetricsOn,
            LevelReached = p.Targets.Where(t => achieved >= t.Target).Select(t => t.Level).DefaultIfEmpty(0).Max(),
        };
    }

    /// <summary>A league: the promotion's audience ranked by what each member achieved.</summary>
    public static object LeagueJson(Store store, PromotionRecord p, UserRecord user)
    {
        var members = store.AudienceMembers(p.AudienceId).ToList();
        if (!members.Contains(user))
        {
            members.Add(user);
        }
        var results = members
            .Select(m => (User: m, Result: store.Achieved(m.Id, p.ProductIds, p.StartDate, p.EndDate, p.MetricsOn)))
            .OrderByDescending(r => r.Result).ThenBy(r => r.User.Username)
            .ToList();
        var ranked = results.Select(r => (r.User, r.Result, Rank: 1 + results.Count(o => o.Result > r.Result))).ToList();
        int shown = p.QuantityOfPosition > 0 ? p.QuantityOfPosition : ranked.Count;
        var items = ranked.Take(shown).ToList();
        if (!items.Any(i => i.User == user))
        {
            items.Add(ranked.First(i => i.User == user));
        }
        return new
        {
            TextForAboveLeague = $"Top {Math.Min(shown, ranked.Count)} of {ranked.Count}",
            TextForBelowLeague = p.WinningPositions > 0 ? $"The first {p.WinningPositions} win the league's rewards." : null,
            QuantityOfPosition = shown,
            WinningPositions = p.WinningPositions,
            ShowParticipantColumn = true,
            ShowOrganisationNameColumn = true,
            ShowOrganisationCodeColumn = false,
            ShowJobRoleColumn = true,
            ShowRank = true,
            ShowResult = true,
            LeagueType = p.MetricsOn,
            StartDate = p.StartDate,
            EndDate = p.EndDate,
            SalesAchievementLevel = "Individual",
            SelectedColumns = new[] { "Rank", "Participant", "Organisation", "Result" },
            Items = items.Select(i => new
            {
                Id = i.User.Id,
                IsCurrentUser = i.User == user,
                Email = (string)null,
                Username = i.User.Username,
                FirstName = i.User.FirstName,
                LastName = i.User.LastName,
                OrganisationCode = i.User.OrganisationCode,
                OrganisationName = store.Organisation(i.User.OrganisationCode)?.Name,
                JobRole = i.User.JobRole,
                Rank = i.Rank,
                Result = i.Result,
            }),
        };
    }

    /// <summary>Units (and value) credited per month between two dates.</summary>
    public static List<object> MonthlySales(Store store, UserRecord user, List<string> productIds, DateTime from, DateTime to)
    {
        var credits = store.CreditsOf(user.Id, productIds, from, to).ToList();
        var months = new List<object>();
        var month = new DateTime(from.Year, from.Month, 1, 0, 0, 0, DateTimeKind.Utc);
        var last = to < store.Now ? to : store.Now;
        bool spansYears = from.Year != last.Year;
        while (month <= last && months.Count < 24)
        {
            var inMonth = credits.Where(c => c.Date.Year == month.Year && c.Date.Month == month.Month).ToList();
            months.Add(new
            {
                month = month.ToString(spansYears ? "MMM yy" : "MMM", CultureInfo.InvariantCulture),
                quantity = inMonth.Sum(c => c.Quantity),
                value = inMonth.Sum(c => c.Value),
            });
            month = month.AddMonths(1);
        }
        return months;
    }

    /// <summary>Per product of a threshold promotion: units credited and the points of the band reached.</summary>
    public static List<object> ThresholdAchievements(Store store, PromotionRecord p, UserRecord user)
    {
        var result = new List<object>();
        foreach (var productId in p.Thresholds.Select(t => t.ProductId).Distinct(StringComparer.OrdinalIgnoreCase))
        {
            double amount = store.Achieved(user.Id, new[] { productId }, p.StartDate, p.EndDate, p.MetricsOn);
            if (amount <= 0)
            {
                continue;
            }
            var band = p.Thresholds
                .Where(t => string.Equals(t.ProductId, productId, StringComparison.OrdinalIgnoreCase)
                    && amount >= t.MinQuantity && (t.MaxQuantity == null || amount <= t.MaxQuantity))
                .OrderByDescending(t => t.MinQuantity)
                .FirstOrDefault();
            result.Add(new
            {
                product = store.Product(productId)?.Name ?? productId,
                quantity = (int)Math.Round(amount),
                points = band?.Points ?? 0,
            });
        }
        return result;
    }

    // ---------------------------------------------------------------- GoalQuest

    private static int Target(GoalQuestRecord quest, string userId, GoalLevelRecord level) =>
        (int)Math.Round(Baseline(quest, userId) + level.TargetIncrease);

    private static double Baseline(GoalQuestRecord quest, string userId) =>
        quest.Baselines.TryGetValue(userId, out double b) ? b : 0;

    private static object RewardJson(Store store, GoalQuestRecord quest, string userId, GoalLevelRecord l) => new
    {
        Id = l.Id,
        TargetLevel = l.TargetLevel,
        Target = Target(quest, userId, l),
        Points = l.Points,
        RewardDescription = l.RewardDescription,
        ImageUrl = (string)null,
    };

    /// <summary>GoalQuest for a participant (GoalquestPageResponse.GQResponseModel).</summary>
    public static object GoalQuestJson(Store store, GoalQuestRecord quest, UserRecord user)
    {
        double achievement = store.Achieved(user.Id, quest.ProductIds, quest.PromotionStartDate, quest.PromotionEndDate, "quantity");
        var mqEnd = quest.MinimumQualifierEndDate ?? quest.PromotionEndDate;
        double mqAchieved = store.Achieved(user.Id, quest.ProductIds, quest.PromotionStartDate, mqEnd, "quantity");
        var selected = quest.Selections.TryGetValue(user.Id, out string levelId)
            ? quest.Levels.FirstOrDefault(l => l.Id == levelId)
            : null;
        var now = store.Now;
        string window = now < quest.GoalSelectionStartDate ? "NotStarted"
            : now < quest.GoalSelectionEndDate.Date.AddDays(1) ? "GoalSelection"
            : now <= quest.PromotionEndDate ? "InProgress"
            : "Closed";
        bool mq = quest.MinimumQualifierTarget > 0;
        return new
        {
            Id = quest.Id,
            WindowState = window,
            DisplayName = quest.DisplayName,
            SelectedRewards = selected == null ? null : RewardJson(store, quest, user.Id, selected),
            RewardSelected = selected != null,
            IsMinimumQualifier = mq,
            ShowDetailedRewards = true,
            PromotionStartDate = quest.PromotionStartDate,
            PromotionEndDate = quest.PromotionEndDate,
            GoalSelectionStartDate = quest.GoalSelectionStartDate,
            GoalSelectionEndDate = quest.GoalSelectionEndDate,
            Achievement = achievement,
            LastUpdated = store.LastCreditDate(user.Id, quest.ProductIds, quest.PromotionStartDate, quest.PromotionEndDate),
            HtmlContent = ContentEndpoints.Fill(store, quest.HtmlContent, user),
            Baseline = Baseline(quest, user.Id),
            MinimumQualifierAchieved = mqAchieved,
            Rewards = quest.Levels.OrderBy(l => l.TargetLevel).Select(l => RewardJson(store, quest, user.Id, l)),
            MinimumQualifierId = mq ? quest.Id + "-mq" : null,
            MinimumQualifier = mq ? new { Target = quest.MinimumQualifierTarget, TargetLevel = 0 } : null,
            MQEndDate = mq ? mqEnd : (DateTime?)null,
        };
    }

    private sealed record TeamRow(UserRecord User, GoalLevelRecord Level, int Target, int Achieved, int MqAchieved, bool Reached);

    private static List<TeamRow> Team(Store store, GoalQuestRecord quest, UserRecord manager)
    {
        var mqEnd = quest.MinimumQualifierEndDate ?? quest.PromotionEndDate;
        return store.AudienceMembers(quest.AudienceId).Where(u => u != manager).Select(u =>
        {
            var level = quest.Selections.TryGetValue(u.Id, out string id) ? quest.Levels.FirstOrDefault(l => l.Id == id) : null;
            int achieved = (int)Math.Round(store.Achieved(u.Id, quest.ProductIds, quest.PromotionStartDate, quest.PromotionEndDate, "quantity"));
            int mqAchieved = (int)Math.Round(store.Achieved(u.Id, quest.ProductIds, quest.PromotionStartDate, mqEnd, "quantity"));
            int target = level == null ? 0 : Target(quest, u.Id, level);
            bool reached = level != null && achieved >= target && (quest.MinimumQualifierTarget <= 0 || mqAchieved >= quest.MinimumQualifierTarget);
            return new TeamRow(u, level, target, achieved, mqAchieved, reached);
        }).ToList();
    }

    /// <summary>The manager's view of the team (GQManagerViewResponse.GQManagerList).</summary>
    private static object ManagerJson(Store store, GoalQuestRecord quest, UserRecord manager)
    {
        var team = Team(store, quest, manager);
        var selected = team.Where(r => r.Level != null).ToList();
        int mqTarget = (int)Math.Round(quest.MinimumQualifierTarget);
        return new
        {
            canSelectTarget = store.Now >= quest.GoalSelectionStartDate && store.Now < quest.GoalSelectionEndDate.Date.AddDays(1),
            goalSelectedParticipantCount = selected.Count,
            goalNotSelectedParticipantCount = team.Count - selected.Count,
            goalSelectionLastDate = quest.GoalSelectionEndDate,
            promotionLastDate = quest.PromotionEndDate,
            mqLastDate = quest.MinimumQualifierEndDate ?? quest.PromotionEndDate,
            countOfUsers = team.Count,
            managerEarnedPoints = team.Count(r => r.Reached) * quest.ManagerPointsPerAchiever,
            isMinimumQualifierEnabled = quest.MinimumQualifierTarget > 0,
            participantsAchievedTargetCount = team.Count(r => r.Reached),
            participantsNotAchievedTargetCount = team.Count(r => !r.Reached),
            participantGoalSelection = selected.Select(r => new
            {
                userId = r.User.Id,
                userIdName = r.User.Username,
                userName = r.User.FullName,
                organisation = store.Organisation(r.User.OrganisationCode)?.Name,
                targetLevel = r.Level.TargetLevel,
                target = r.Target,
                mqTarget,
            }),
            participantGoalAchievement = team.Select(r => new
            {
                userId = r.User.Id,
                userIdName = r.User.Username,
                userName = r.User.FullName,
                organisation = store.Organisation(r.User.OrganisationCode)?.Name,
                selectedLevel = r.Level?.TargetLevel ?? 0,
                selectedTarget = (double)r.Target,
                targetAchievedTill = r.Achieved,
                mqTarget,
                mqTargetAchievedTill = r.MqAchieved,
            }),
            goalsSelectedUsersCounts = quest.Levels.OrderBy(l => l.TargetLevel).Select(l => new
            {
                selectedLevel = l.TargetLevel,
                noOfUsersSelected = selected.Count(r => r.Level == l),
            }),
            goalsAchievedUsersCounts = quest.Levels.OrderBy(l => l.TargetLevel).Select(l => new
            {
                selectedLevel = l.TargetLevel,
                noOfUsersSelectedGoal = selected.Count(r => r.Level == l),
                noOfUsersAchievedGoal = selected.Count(r => r.Level == l && r.Reached),
            }),
        };
    }
}
