/*
 * Keeps an ambient, nestable unit-of-work scope that holds a database context. Each new scope
 * records the current scope as its parent and becomes current. Depending on its option, it creates
 * and owns a context, shares the parent's, or holds none. Dispose releases only an owned context
 * and makes the parent current again, so nested scopes are expected to be disposed innermost
 * first.
 */
using System;
using System.Data.Entity;
using System.Web;
using log4net;

namespace FormPlugin_CervicalCancer
{
    public class UnitOfWorkScope : IDisposable
    {
        /// <summary>
        /// Per-thread storage, used only when HttpContext.Current is null, so each thread keeps its
        /// own chain of scopes.
        /// </summary>
        [ThreadStatic]
        protected static UnitOfWorkScope _CurrentScope;

        protected UnitOfWorkScope _ParentScope;
        protected IfpCervicalCancerDbContext _DbContext;
        /// <summary>
        /// True only when CreateNewDbContext made the context. A context shared from the parent
        /// leaves this false, so disposing a nested scope keeps the parent's context open.
        /// </summary>
        protected bool _DbContextOwned = false;
        protected bool _Disposed = false;

        /// <summary>
        /// Gets the DbContext associated with the scope.
        /// </summary>
        public IfpCervicalCancerDbContext DbContext
        {
            get { return _DbContext; }
            set { _DbContext = value; }
        }

        public UnitOfWorkScope ParentScope
        {
            get { return _ParentScope; }
        }

        /// <summary>
        /// Gets the current ambient unit of work scope (maybe null).
        /// </summary>
        public static UnitOfWorkScope Current
        {
            get
            {
                if (HttpContext.Current == null)
                {
                    return _CurrentScope;
                }
                // Inside a request the scope is kept in Items under the UnitOfWorkScope key, so it
                // follows the request rather than the thread. A missing entry yields null.
                if (HttpContext.Current.Items["UnitOfWorkScope"] != null)
                {
                    return (UnitOfWorkScope)HttpContext.Current.Items["UnitOfWorkScope"];
                }
                return null;
            }

            set
            {
                if (HttpContext.Current == null)
                {
                    _CurrentScope = value;
                }
                else
                {
                    HttpContext.Current.Items["UnitOfWorkScope"] = value;
                }
            }
        }

        public UnitOfWorkScope()
        {
            Init(UnitOfWorkScopeOption.Required);
        }

        public UnitOfWorkScope(UnitOfWorkScopeOption scopeOption)
        {
            Init(scopeOption);
        }

        public enum UnitOfWorkScopeOption
        {
            Required,
            RequiresNew,
            Suppress
        }

        /// <summary>
        /// When no DbContext is open in this scope, SaveChanges will throw an InvalidOperationException.
        /// </summary>
        /// <returns></returns>
        public int SaveChanges()
        {

            // A Suppress scope has no context, and Dispose clears it, so calling this in either
            // case throws.
            if (_DbContext == null)
            {
                throw new InvalidOperationException("UnitOfWorkScope.SaveChanges cannot be used when DbContext is null.");
            }
            return _DbContext.SaveChanges();

        }

       

        protected void Init(UnitOfWorkScopeOption scopeOption)
        {
            // The parent is captured before Current is replaced, for every option including
            // Suppress, so Dispose can restore it.
            _ParentScope = Current;
            Current = this;

            // Create a new scope if required.
            if (scopeOption == UnitOfWorkScopeOption.RequiresNew)
            {
                    CreateNewDbContext();
            }
            else if (scopeOption == UnitOfWorkScopeOption.Suppress)
            {
                _DbContext = null;
            }
            else if (_ParentScope != null && _ParentScope._DbContext != null)
            {
                // Use the current scope.
                _DbContext = _ParentScope._DbContext;
            }
            else
            {
                // Reached for Required when there is no parent or the parent holds no context, for
                // example in an outermost scope or one nested in a Suppress scope.
                CreateNewDbContext();
            }
        }

        protected virtual void CreateNewDbContext()
        {
            _DbContext = new fpCervicalCancerDbContext();
            _DbContextOwned = true;
        }

        public void Dispose()
        {
            if (!_Disposed)
            {
                _Disposed = true;
                try
                {
                    // Dispose the DbContext, only if we own it.
                    if (_DbContext != null && _DbContextOwned && _DbContext is IDisposable)
                    {
                        ((IDisposable)_DbContext).Dispose();
                    }
                    _DbContext = null;
                }
                finally
                {
                    // Runs in finally so the parent becomes current again even if disposing the
                    // context throws.
                    Current = _ParentScope;
                }
            }
        }
    }
}
