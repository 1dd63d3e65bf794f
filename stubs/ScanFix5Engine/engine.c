/*
 * A plain stand-in for the native engine module DorreVik.Common.ScanFix5.5.0.62.0.ssm,
 * which its maker ships and which can't be had. It is written from WorkerImports'
 * declarations alone, so that the managed side's code can run.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define MAX_ENGINES 64

typedef struct {
	int live;
} Engine;

static Engine engines[MAX_ENGINES];

/* An engine ID is its slot plus one; 0 is never handed out. */
static Engine *find_engine(int id)
{
	if (id < 1 || id > MAX_ENGINES || !engines[id - 1].live)
		return NULL;
	return &engines[id - 1];
}

int WorkerInitialize(intptr_t *id)
{
	for (int i = 0; i < MAX_ENGINES; i++) {
		if (!engines[i].live) {
			memset(&engines[i], 0, sizeof engines[i]);
			engines[i].live = 1;
			*id = i + 1;
			return 0;
		}
	}
	return 1;
}

int WorkerDestroy(int id)
{
	Engine *engine = find_engine(id);
	if (!engine)
		return 1;
	engine->live = 0;
	return 0;
}
