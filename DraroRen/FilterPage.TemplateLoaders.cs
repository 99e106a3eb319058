/*
 * Supplies the rows for the filter page's check lists. Each nested loader holds the page in root,
 * and its LoadDataTemplate asks the page for one fresh row. The accessories and status loaders
 * build a checkbox cell directly through CreateCheckCell, passing the page handler that runs when
 * that row's box is toggled. The others create content from one of the page's DataTemplate members
 * or builders; the trim and exterior color templates wrap CreateCheckCell themselves. In every
 * checkbox cell, a two-way binding to RowCheck keeps each Filter item's flag in step with its box,
 * and the page handlers read that flag.
 */
using System;
using DraroRen.ConnectionManager;
using DraroRen.Effects;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Forms;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace DraroRen
{
    public partial class FilterPage : ContentPage, IConnectionCallbacks
    {
        /// <summary>
        /// Row template of the accessories list.
        /// </summary>
        private sealed partial class AccessoriesTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// The page whose factory methods and handlers LoadDataTemplate uses. It is
            /// dereferenced without a check, so it must be assigned before LoadDataTemplate is
            /// called.
            /// </summary>
            internal FilterPage root;

            internal object LoadDataTemplate()
            {
                // Passes the page's accessories handler, so toggling any row in this list runs
                // AccessoriesChecked.
                return root.CreateCheckCell(root.AccessoriesChecked);
            }
        }

        /// <summary>
        /// Row template of the status list.
        /// </summary>
        private sealed class StatusTemplateLoader
        {
            internal object[] parentValues;
            internal FilterPage root;

            public StatusTemplateLoader()
            {
            }

            internal object LoadDataTemplate()
            {
                // Passes StatusChecked, so every status row toggle rebuilds the five status flags.
                return root.CreateCheckCell(root.StatusChecked);
            }
        }

        /// <summary>
        /// Row template of the saved searches list.
        /// </summary>
        private sealed class SavedSearchesTemplateLoader
        {
            internal object[] parentValues;
            internal FilterPage root;

            internal object LoadDataTemplate()
            {
                // A new DataTemplate is built on each call and its content is created from it, so
                // every row gets its own view tree.
                return root.CreateSavedSearchTemplate().CreateContent();
            }
        }

        /// <summary>
        /// Row template of the model year list.
        /// </summary>
        private sealed class ModelYearTemplateLoader
        {
            internal object[] parentValues;
            internal FilterPage root;

            internal object LoadDataTemplate()
            {
                return root.CreateModelYearTemplate().CreateContent();
            }
        }

        /// <summary>
        /// Row template of the model list.
        /// </summary>
        private sealed class ModelTemplateLoader
        {
            internal object[] parentValues;
            internal FilterPage root;

            internal object LoadDataTemplate()
            {
                return root.CreateCarlineTemplate().CreateContent();
            }
        }

        /// <summary>
        /// Row template of the trim list.
        /// </summary>
        private sealed class TrimTemplateLoader
        {
            internal object[] parentValues;
            internal FilterPage root;

            internal object LoadDataTemplate()
            {
                // TrimTemplate is an expression-bodied property, so each read builds a new
                // DataTemplate whose content is a CreateCheckCell row wired to TrimChecked.
                return root.TrimTemplate.CreateContent();
            }
        }

        /// <summary>
        /// Row template of the exterior color list.
        /// </summary>
        private sealed class ExtColorTemplateLoader
        {
            internal object[] parentValues;
            internal FilterPage root;

            internal object LoadDataTemplate()
            {
                return root.ExtColorTemplate.CreateContent();
            }
        }

        /// <summary>
        /// Row template of the interior color list.
        /// </summary>
        private sealed class IntColorTemplateLoader
        {
            internal object[] parentValues;
            internal FilterPage root;

            internal object LoadDataTemplate()
            {
                return root.CreateIntColorTemplate().CreateContent();
            }
        }

        /// <summary>
        /// Row template of the package list.
        /// </summary>
        private sealed class PackageTemplateLoader
        {
            internal object[] parentValues;
            internal FilterPage root;

            internal object LoadDataTemplate()
            {
                return root.CreatePackageTemplate().CreateContent();
            }
        }

        /// <summary>
        /// Builds a list row with a checkbox bound to the item's name and check state.
        /// </summary>
        private ViewCell CreateCheckCell(EventHandler checkChanged)
        {
            // Horizontal row with a 10-unit left pad. The checkbox sits at the start and the
            // spacer label below fills the rest.
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 0, 0),
                BackgroundColor = Color.White
            };

            var checkBox = new CheckBox
            {
                BoxSizeRequest = 20,
                BoxBackgroundColor = Color.White,
                Color = Color.Black,
                Type = CheckBox.CheckType.Material,
                IconColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            checkBox.SetValue(RoundCornersEffect.CornerRadiusProperty, 3);
            checkBox.SetBinding(CheckBox.TextProperty, "Name");
            checkBox.FontFamily = (string)FindStaticResource("SemiBoldFont");
            // The checkbox itself is passed as sender, which the page handlers cast back to read
            // IsChecked and reset it.
            checkBox.CheckChanged += checkChanged;
            // Two-way, so ticking the box sets the bound item's RowCheck, which is the flag the
            // page handlers scan to build their request strings.
            checkBox.SetBinding(CheckBox.IsCheckedProperty, "RowCheck", BindingMode.TwoWay);
            checkBox.TextColor = Color.FromHex("#101010");
            checkBox.TextFontSize = 16;
            // The path "." makes the checkbox's BindingContext the row item itself, so code
            // holding only the checkbox can reach its Filter.
            checkBox.SetBinding(BindingContextProperty, ".");
            row.Children.Add(checkBox);

            // A blank two-space label with EndAndExpand takes the remaining width, keeping the
            // checkbox at the left edge of the row.
            var spacer = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 0),
                Text = "  ",
                FontSize = 30,
                TextColor = Color.FromHex("#D5D5D5")
            };
            row.Children.Add(spacer);

            // A new ViewCell on every call, so cells never share controls.
            return new ViewCell { View = row };
        }
    }
}
