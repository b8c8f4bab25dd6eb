/*
 * Checks how UnitOfWorkScope hands out a database context. A scope created while another is
 * current joins that scope's context. RequiresNew opens a separate context and later disposes it,
 * and Suppress gives no context at all. Outside a web request, UnitOfWorkScope.Current is tracked
 * per thread. Scopes are nested in using blocks, so the innermost is disposed first, and Current
 * must fall back to the enclosing scope and finally to null.
 */
using System;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using Option = FormPlugin_CervicalCancer.UnitOfWorkScope.UnitOfWorkScopeOption;

namespace FormPlugin_CervicalCancer.Tests.Data
{
    public class UnitOfWorkScopeTests
    {
        [Test]
        public void NestedScopeJoinsItsParentAndDisposeRestoresTheParent()
        {
            using (var parent = new UnitOfWorkScope())
            {
                using (var nested = new UnitOfWorkScope())
                {
                    Assert.AreSame(nested, UnitOfWorkScope.Current);
                    // The check is for the same instance: the nested scope must reuse the parent's
                    // context rather than open an equal one.
                    Assert.AreSame(parent.DbContext, nested.DbContext);
                }
                // Disposing the nested scope makes its parent current again, not null.
                Assert.AreSame(parent, UnitOfWorkScope.Current);
                Assert.DoesNotThrow(() => parent.DbContext.CervicalCancers.Any(), "the nested scope must leave its parent's context open");
            }
            Assert.IsNull(UnitOfWorkScope.Current);
        }

        [Test]
        public void RequiresNewOpensItsOwnContextAndDisposesOnlyThat()
        {
            using (var parent = new UnitOfWorkScope())
            {
                IfpCervicalCancerDbContext own;
                using (var inner = new UnitOfWorkScope(Option.RequiresNew))
                {
                    // Kept outside the using block so the context can be tried after the inner
                    // scope has been disposed.
                    own = inner.DbContext;
                    Assert.AreNotSame(parent.DbContext, own);
                }
                Assert.Throws<InvalidOperationException>(() => own.CervicalCancers.Any(), "the inner scope must dispose the context it opened");
                Assert.DoesNotThrow(() => parent.DbContext.CervicalCancers.Any());
            }
        }

        [Test]
        public void SuppressHasNoContextSoSaveChangesThrows()
        {
            // The outer default scope makes the Suppress case meaningful: Suppress must hide an
            // existing context, not merely find none.
            using (new UnitOfWorkScope())
            using (var suppressed = new UnitOfWorkScope(Option.Suppress))
            {
                Assert.IsNull(suppressed.DbContext);
                Assert.Throws<InvalidOperationException>(() => suppressed.SaveChanges());
            }
        }

        [Test]
        public void OutsideARequestEachThreadHasItsOwnCurrentScope()
        {
            using (var scope = new UnitOfWorkScope())
            {
                // Seeded with the scope itself, so the null check proves the other thread wrote to
                // it rather than the variable staying unset.
                UnitOfWorkScope seenByOtherThread = scope;
                var thread = new Thread(() => seenByOtherThread = UnitOfWorkScope.Current);
                thread.Start();
                // Join before asserting, so the other thread's write has completed.
                thread.Join();
                Assert.IsNull(seenByOtherThread);
            }
        }
    }
}
