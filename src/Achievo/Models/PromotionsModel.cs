/*
 * Nested shapes for a widget-based dashboard and related content. Root holds Widgets; each Widget
 * names its component in __component, belongs to a tab, and can carry Cards, Charts and
 * label-value data items. Table and Legend are left as object so any JSON shape binds. Game,
 * About, MembershipTier and User are standalone content shapes.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace ALNERIO.Achievo.Models
{
    public class PromotionsModel
    {
        public PromotionsModel()
        {

        }

        public class Card
        {
            public int id { get; set; }

            public string Title { get; set; }
            /// <summary>
            /// Table, Column and Format are object, so callers must check their runtime type.
            /// </summary>
            public object Table { get; set; }
            public object Column { get; set; }
            public object Format { get; set; }
        }

        public class Chart
        {
            public int id { get; set; }
            public string Title { get; set; }
            public object Table { get; set; }
            public object Legend { get; set; }
            public string ChartType { get; set; }
            public string tabName { get; set; }
            public string tabDisplayName { get; set; }

        }

        public class Root
        {
            public List<Widget> Widgets { get; set; }
        }

        public class DataItems
        {
            /// <summary>
            /// Both label and value are strings, so numeric values arrive as text.
            /// </summary>
            public string label { get; set; }
            public string value { get; set; }
        }
        public class ThumbnailImage
        {
            /// <summary>
            /// Holds a MAUI Image control, unlike Game.ThumbnailImage, which is a string.
            /// </summary>
            public Image data { get; set; }
        }
        public class Widget
        {
            public int id { get; set; }
            public string __component { get; set; }
            public string tabName { get; set; }
            public string tabDisplayName { get; set; }
            public List<Card> Cards { get; set; }
            public List<DataItems> data { get; set; }
            public List<Chart> Charts { get; set; }
            public object Table { get; set; }
            public object Legend { get; set; }
            public string ChartType { get; set; }
        }

        public class Game
        {
            public string Title { get; set; }
            public string Description { get; set; }
            public string ButtonText { get; set; }
            public string ThumbnailImage { get; set; }
        }

        public class About
        {
            public string Title { get; set; }
            public string Content { get; set; }
        }

        public class MembershipTier
        {
            public string Tier { get; set; }
            public string Benefits { get; set; }
            public string Benefits1 { get; set; }
            public string Benefits2 { get; set; }
            /// <summary>
            /// Points is a string here but an int on User.
            /// </summary>
            public string Points { get; set; }

            /// <summary>
            /// A flag set per tier; this class does not compare it with User.Points.
            /// </summary>
            public bool IsUserHere { get; set; }
        }

        public class User
        {
            public string Name { get; set; }
            public int Points { get; set; }
            public MembershipTier MembershipTier { get; set; }
        }

       
    }
}
