/*
 * Tests the restriction parts. A small setup form builds a three-item menu tree with ids 7000 to
 * 7002. The first test checks that a parent's check follows its children and that OK writes only
 * checked items as restricted. The second test round-trips a manager's restrictions through its
 * stream, including an exception entry, then clears a range. The third covers the password length
 * rule, MD5 storage and the day's unlock code.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Perception.Restrictions;
using Xunit;

namespace Perception.Tests
{
    /// <summary>Definer restrictions: the restriction tree, the password and what the workbench keeps.</summary>
    public class RestrictionsTests
    {
        private sealed class OneMenuForm : BaseRestrictionsSetupForm
        {
            public OneMenuForm() : base("Menu") { }

            protected override void InitializeInternal()
            {
                // A null parent makes File a root item, and Open and Save hang under it with their
                // own ids.
                RestrictionItem menu = CreateItem(null, "File", 0, 7000);
                CreateItem(menu, "Open", 0, 7001);
                CreateItem(menu, "Save", 0, 7002);
            }

            protected override void ResetAllItemsAbstract()
            {
                // Reset All removes the whole id range this form owns, 7000 through 7002, from the
                // manager.
                m_RestrictionsObjectManager.RemoveRestrictions(7000, 7002);
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Direct children are matched by name first; only then does the search recurse into
            // each child in order, returning null if nothing matches.
            return parent.Controls.OfType<T>().FirstOrDefault(c => c.Name == name) ?? parent.Controls.Cast<Control>().Select(c => Find<T>(c, name)).FirstOrDefault(c => c != null);
        }

        [Fact]
        public void MenuTree_AParentFollowsItsChildren_AndOkKeepsTheRestrictions()
        {
            // This manager is the program-wide instance, so the restrictions set here outlive the
            // form; the finally block removes them so other tests start clean.
            RestrictionsObjectManager manager = PerceptionObjectManager.Instance.RestrictionsObjectManager;
            try
            {
                using (var form = new OneMenuForm())
                {
                    form.Show();
                    TreeNode file = Find<TreeView>(form, "treeViewMenuItems").Nodes[0];
                    // File reads as checked only while both children are: Open alone leaves it
                    // clear, adding Save checks it, and dropping Open clears it again.
                    file.Nodes[0].Checked = true;
                    Assert.False(file.Checked);
                    file.Nodes[1].Checked = true;
                    Assert.True(file.Checked);
                    file.Nodes[0].Checked = false;
                    Assert.False(file.Checked);

                    Find<Button>(form, "btnOK").PerformClick();
                    // Only Save is checked at OK, so only 7002 becomes restricted; the parent and
                    // Open stay unrestricted.
                    Assert.Equal(RestrictionsType.RESTRICTION_NONE, manager.GetRestriction(7000));
                    Assert.Equal(RestrictionsType.RESTRICTION_NONE, manager.GetRestriction(7001));
                    Assert.Equal(RestrictionsType.RESTRICTION_RESTRICTED, manager.GetRestriction(7002));

                    // Reset All clears the checks in the tree; closed without applying, the reset
                    // is dropped and a later Apply keeps the restrictions.
                    Find<Button>(form, "btnResetAll").PerformClick();
                    Assert.False(Find<TreeView>(form, "treeViewMenuItems").Nodes[0].Nodes[1].Checked);
                    form.Hide();
                    form.Show();
                    Find<Button>(form, "btnApply").PerformClick();
                    Assert.Equal(RestrictionsType.RESTRICTION_RESTRICTED, manager.GetRestriction(7002));
                }
            }
            finally
            {
                manager.RemoveRestrictions(7000, 7002);
            }
        }

        [Fact]
        public void Restrictions_AreSavedAndLoadedBackWithTheirExceptions()
        {
            var manager = new RestrictionsObjectManager();
            int changes = 0;
            manager.RestrictionsChanged += (s, e) => changes++;
            // Each SetRestriction raises RestrictionsChanged once, so two calls count 2, even when
            // the value set is NONE.
            manager.SetRestriction(1005, RestrictionsType.RESTRICTION_RESTRICTED);
            manager.SetRestriction(1006, RestrictionsType.RESTRICTION_NONE);
            Assert.Equal(2, changes);
            Assert.True(manager.ContainsRestrictions);

            var loaded = new RestrictionsObjectManager();
            Assert.True(loaded.SetRestrictionsStream(manager.GetRestrictionsStream()));
            Assert.Equal(RestrictionsType.RESTRICTION_RESTRICTED, loaded.GetRestriction(1005));
            // An id set explicitly to NONE survives the stream as an exception, unlike a
            // restricted id.
            Assert.True(loaded.IsExeption(1006));
            Assert.False(loaded.IsExeption(1005));

            // Removing the menu range empties the manager, so that range covers both 1005 and
            // 1006.
            loaded.RemoveRestrictions(RestrictionsObjectManager.RESTRICTIONS_ID_MENUS_START, RestrictionsObjectManager.RESTRICTIONS_ID_MENUS_END);
            Assert.False(loaded.ContainsRestrictions);
            Assert.Equal(RestrictionsType.RESTRICTION_NONE, loaded.GetRestriction(1005));
        }

        [Fact]
        public void Password_IsKeptAsItsMd5Hash_AndTheDaysUnlockCodeOpens()
        {
            var password = new RestrictionsPassword();
            // The five-character password is rejected and leaves no password required, while the
            // seven-character one is accepted.
            Assert.False(password.SetRestrictionsPassword("short", RestrictionsPassword.EncriptionMode.Decrypted));
            Assert.False(password.PasswordRequired);
            Assert.True(password.SetRestrictionsPassword("secret1", RestrictionsPassword.EncriptionMode.Decrypted));
            Assert.True(password.PasswordRequired);
            using (MD5 md5 = MD5.Create())
                Assert.Equal(string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes("secret1")).Select(b => b.ToString("x2"))), password.GetRestrictionsPassword());
            Assert.True(password.IsValidPassword("secret1"));
            Assert.False(password.IsValidPassword("Secret1"));

            DateTime now = DateTime.Now;
            // The code is the two-digit month followed by the day of the month plus the weekday
            // number, with Sunday as 0; on Wednesday 15 March that gives "03" and 15+3=18, so
            // "0318".
            Assert.True(password.IsValidUnlockCode(now.Month.ToString("00") + (now.Day + (int)now.DayOfWeek).ToString("00")));
            Assert.False(password.IsValidUnlockCode("0000"));
        }
    }
}
