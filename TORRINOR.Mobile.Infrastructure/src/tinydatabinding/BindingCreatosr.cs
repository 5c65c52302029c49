/*
 * Extension methods on IBindingManager that wire one-way and two-way bindings from lambda paths.
 * Each public overload wraps the destination path and one to three source targets in
 * ExpressionBindingProvider objects, adds an ExpressionBindingValueProvider over the source path,
 * and passes them all to the private CreateBinding. That method builds a CentralBindingNode whose
 * destination and source children come from the providers, then attaches the value provider and
 * the optional converter. It runs Init so the destination receives the current value at once, and
 * only then registers the node with the manager. A two-way binding is two such one-way bindings
 * running in opposite directions.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using tinydatabinding.BindingProviders;
using tinydatabinding.BindingValueProviders;
using tinydatabinding.Converters;
using tinydatabinding.Core;
using tinydatabinding.Interfaces;

namespace tinydatabinding
{
    public static class BindingCreatosr
    {
        /// <summary>
        /// Both converter delegates are optional, and a null delegate leaves that direction
        /// unconverted.
        /// </summary>
        public static void CreateTwoWaysBinding<TDstTarget, TSrcTarget, TDstProperty, TSrcProperty>
      (
          this IBindingManager bindingManager,
          TDstTarget dstTarget,
          TSrcTarget srcTarget1,
          Expression<Func<TDstTarget, TDstProperty>> dstPath,
          Expression<Func<TSrcTarget, TSrcProperty>> srcPath,
          Func<TSrcProperty, TDstProperty> convertFunc = null,
          Func<TDstProperty, TSrcProperty> convertBackFunc = null
      )
        {
            // Wraps each delegate in SimpleValueConverter only when it is supplied, so null is
            // passed on to mean no converter.
            CreateTwoWaysBinding(bindingManager, dstTarget, srcTarget1, dstPath, srcPath,
                convertFunc != null ? new SimpleValueConverter<TSrcProperty, TDstProperty>(convertFunc) : null,
                convertBackFunc != null ? new SimpleValueConverter<TDstProperty, TSrcProperty>(convertBackFunc) : null);
        }

        /// <summary>
        /// Because each binding runs Init as it is created, the first binding writes the source
        /// value into the destination. Init on the second binding then immediately writes the
        /// destination's value, through valueConverterBack, back into the source.
        /// </summary>
        private static void CreateTwoWaysBinding<TDstTarget, TSrcTarget, TDstProperty, TSrcProperty>
        (
            this IBindingManager bindingManager,
            TDstTarget dstTarget,
            TSrcTarget srcTarget1,
            Expression<Func<TDstTarget, TDstProperty>> dstPath,
            Expression<Func<TSrcTarget, TSrcProperty>> srcPath,
            IValueConverter valueConverter = null,
            IValueConverter valueConverterBack = null
        )
        {
            // Pushes the source into the destination and computes the value from the source path,
            // using valueConverter.
            CreateBinding(
                bindingManager,
                new ExpressionBindingProvider(dstPath, dstTarget),
                new ExpressionBindingProvider(srcPath, srcTarget1),
                new ExpressionBindingValueProvider(srcPath), 
                valueConverter
            );

            // Same wiring with the roles swapped: the destination path is now read to compute the
            // value, and that value is written into the source.
            CreateBinding(
                bindingManager,
                new ExpressionBindingProvider(srcPath, srcTarget1),
                new ExpressionBindingProvider(dstPath, dstTarget),
                new ExpressionBindingValueProvider(dstPath),
                valueConverterBack
            );
        }

        /// <summary>
        /// One-way binding with no converter, so the computed value goes to the destination
        /// unchanged.
        /// </summary>
        public static void CreateBinding<TDstTarget, TSrcTarget, TDstProperty, TSrcProperty>
        (
             this IBindingManager bindingManager,
             TDstTarget dstTarget,
             TSrcTarget srcTarget1,
             Expression<Func<TDstTarget, TDstProperty>> dstPath,
             Expression<Func<TSrcTarget, TSrcProperty>> srcPath
        )
        {
            CreateBinding(
                bindingManager,
                new ExpressionBindingProvider(dstPath, dstTarget),
                new ExpressionBindingProvider(srcPath, srcTarget1),
                new ExpressionBindingValueProvider(srcPath)
            );
        }

        /// <summary>
        /// Both targets go to the source provider, and the two-parameter lambda goes to the value
        /// provider, which computes the value from the targets of the source nodes.
        /// </summary>
        public static void CreateBinding<TDstTarget, TSrcTarget1, TSrcTarget2, TDstProperty, TSrcProperty>
        (
             this IBindingManager bindingManager,
             TDstTarget dstTarget,
             TSrcTarget1 srcTarget1,
             TSrcTarget2 srcTarget2,
             Expression<Func<TDstTarget, TDstProperty>> dstPath,
             Expression<Func<TSrcTarget1, TSrcTarget2, TSrcProperty>> srcPath
        )
        {
            CreateBinding(
                bindingManager,
                new ExpressionBindingProvider(dstPath, dstTarget),
                new ExpressionBindingProvider(srcPath, srcTarget1, srcTarget2),
                new ExpressionBindingValueProvider(srcPath)
            );
        }

        /// <summary>
        /// Same as the two-source overload, extended to three targets and a three-parameter lambda.
        /// </summary>
        public static void CreateBinding<TDstTarget, TSrcTarget1, TSrcTarget2, TSrcTarget3, TDstProperty, TSrcProperty>
        (
            this IBindingManager bindingManager,
            TDstTarget dstTarget,
            TSrcTarget1 srcTarget1,
            TSrcTarget2 srcTarget2,
            TSrcTarget3 srcTarget3,
            Expression<Func<TDstTarget, TDstProperty>> dstPath,
            Expression<Func<TSrcTarget1, TSrcTarget2, TSrcTarget3, TSrcProperty>> srcPath
        )
        {
            CreateBinding(
                bindingManager,
                new ExpressionBindingProvider(dstPath, dstTarget),
                new ExpressionBindingProvider(srcPath, srcTarget1, srcTarget2, srcTarget3),
                new ExpressionBindingValueProvider(srcPath)
            );
        }

        private static void CreateBinding
        (
            IBindingManager bindingManager,
            IBindingProvider dstBindingProvider,
            IBindingProvider srcBindingProvider,
            IBindingValueProvider bindingValueProvider,
            IValueConverter valueConverter = null
        )
        {
            var centralBindingNode = new CentralBindingNode();
            // The source providers build the destination nodes with false and the source nodes
            // with true, and both sets hang off the same central node.
            centralBindingNode.DstChildren = dstBindingProvider.GetBindingNodes(centralBindingNode, false).ToList();
            centralBindingNode.Children = srcBindingProvider.GetBindingNodes(centralBindingNode, true).ToList();
            // Both must be set before Init, because Init computes through BindingValueProvider
            // straight away and converts with ValueConverter.
            centralBindingNode.BindingValueProvider = bindingValueProvider;
            centralBindingNode.ValueConverter = valueConverter;

            // Init comes before registration, so if the first transfer throws, the node is never
            // added and BindingManager.Destroy never reaches it.
            centralBindingNode.Init();

            bindingManager.AddBinding(centralBindingNode);
        }
    }
}
