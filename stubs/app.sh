#!/bin/sh
# Stand-in for the app that FileAssociationHelper starts: it prints each argument queued in
# args.txt in its working directory on a line of its own, then empties the file.
[ -f args.txt ] && cat args.txt && : > args.txt
